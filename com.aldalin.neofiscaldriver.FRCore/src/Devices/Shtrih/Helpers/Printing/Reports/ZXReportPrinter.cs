/*
 * Prints a Z or X report from one ZXReportData, and the data's runtime type decides which:
 * OFDZReportData gives a Z report. PrintInternal prints the header first. When the short-report
 * setting is 0, it then embeds a sections report and a taxes report through sub-printers that
 * share this context, data, language and printer. Last comes the main body: opening accumulations,
 * per-receipt totals, annulled counts, cash, revenue and closing accumulations. If printing fails
 * while report data is present, a wrapped hint is added that says where the report can be
 * obtained.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports
{
	public class ZXReportPrinter : AbstractZXReportBasedPrinter
	{
		private bool IsZReport
		{
			get
			{
				// Data of any other type, or null, is treated as an X report.
				return ReportData is OFDZReportData;
			}
		}

		public ZXReportPrinter(DeviceContext context)
			: base(context)
		{
		}

		protected override void PrintInternal()
		{
			// The title gets the localized autonomous marker, after a space, only when
			// IsSynchronizedWithOFD is false; otherwise nothing is added.
			PrintHeader(Localize(IsZReport ? "Z-ОТЧЕТ" : "X-ОТЧЕТ") + (ReportData.IsSynchronizedWithOFD ? "" : " " + Localize("(автономный)")));
			// Only a setting value of 0 includes the sections and taxes blocks; any other value
			// prints just the header and the main body.
			if (Context.Settings["ShortZXReport"] == 0)
			{
				PrintSectionsReport();
				PrintTaxesReport();
			}
			PrintMainBody();
		}

		private void PrintSectionsReport()
		{
			PrintSeparator();
			PrintNormalString((x) => x.Center(Localize("ОТЧЕТ ПО СЕКЦИЯМ")));
			PrintSeparator();
			// The sub-printer skips its own header and paper cut and writes to the same printer,
			// so its lines continue on this receipt.
			new SectionsReportPrinter(Context)
				.SetPrintHeader(false)
				.SetData(ReportData)
				.SetDocumentLanguage(DocumentLanguage)
				.SetPrinter(CurrentPrinter)
				.SetCutOnEnd(false)
				.Print();
		}

		private void PrintTaxesReport()
		{
			PrintSeparator();
			PrintNormalString((x) => x.Center(Localize("ОТЧЕТ ПО НАЛОГАМ")));
			PrintSeparator();
			new TaxesReportPrinter(Context)
				.SetPrintHeader(false)
				.SetData(ReportData)
				.SetDocumentLanguage(DocumentLanguage)
				.SetPrinter(CurrentPrinter)
				.SetCutOnEnd(false)
				.Print();
		}

		private void PrintMainBody()
		{
			PrintSeparator();
			PrintNormalString((x) => x.Center(Localize(IsZReport ? "ОТЧЕТ С ГАШЕНИЕМ" : "ОТЧЕТ БЕЗ ГАШЕНИЯ")));
			PrintSeparator();
			PrintWrapSmartCenter(Localize("НЕОБНУЛЯЕМЫЕ СУММЫ НА НАЧАЛО СМЕНЫ"));
			PrintOperations(
				ReportData.StartWorkSessionAccumulations.SellAmount,
				ReportData.StartWorkSessionAccumulations.BuyAmount,
				ReportData.StartWorkSessionAccumulations.SellReturnAmount,
				ReportData.StartWorkSessionAccumulations.BuyReturnAmount);
			PrintSeparator();
			PrintNormalString((x) => x.Center(Localize("ИНФОРМАЦИЯ ПО ЧЕКАМ")));
			// The casts decide which of the two sequence overloads below handles each collection.
			PrintOperations((IEnumerable<OFDOperationView>)ReportData.Operations);
			PrintOperations((IEnumerable<MoneyPlacementOperationView>)ReportData.MoneyPlacementOperations);
			// Annulled totals print TotalCount on the right of the label row, then Count alone,
			// left-aligned, on the next line.
			PrintNormalString((x) => x.Left(Localize("АННУЛИРОВАННЫХ")).Right(ReportData.AnnulledOperations.TotalCount.ToString("0000")));
			PrintNormalString((x) => x.Left(ReportData.AnnulledOperations.Count.ToString("0000")));
			PrintSeparator();
			PrintWrapSmartCenter(Localize("НЕОБНУЛЯЕМЫЕ СУММЫ НА КОНЕЦ СМЕНЫ"));
			PrintNormalString((x) => x.Left(Localize("НАЛИЧНЫХ В КАССЕ")).Right(ReportData.CashSum.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(Localize("ВЫРУЧКА")).Right(ReportData.Revenue.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintOperations(
				ReportData.EndWorkSessionAccumulations.SellAmount,
				ReportData.EndWorkSessionAccumulations.BuyAmount,
				ReportData.EndWorkSessionAccumulations.SellReturnAmount,
				ReportData.EndWorkSessionAccumulations.BuyReturnAmount);
		}

		private void PrintOperations(IEnumerable<OFDOperationView> operations)
		{
			// Groups are sorted with OperationTypeComparer. OrderBy is stable, so labels that the
			// comparer ranks equal keep their input order.
			foreach (OFDOperationView operation in operations.OrderBy(x => x.Type, new OperationTypeComparer()))
			{
				OFDOperationView o = operation;
				PrintNormalString((x) => x.Left(Localize(AbstractReportPrinter.GetPluralOperationTypeDescription(o.Type))).Right(o.TotalCount.ToString("0000")));
				PrintNormalString((x) => x.Left(o.Count.ToString("0000")).Right(o.Amount.ToString("0.00", CultureInfo.InvariantCulture)));
				// Payment rows appear only for positive amounts; zero or negative values are left
				// off.
				if (o.Cash > 0M)
					PrintNormalString((x) => x.Left(Localize("Наличными")).Right(o.Cash.ToString("0.00", CultureInfo.InvariantCulture)));
				if (o.Credit > 0M)
					PrintNormalString((x) => x.Left(Localize("Кредитом")).Right(o.Credit.ToString("0.00", CultureInfo.InvariantCulture)));
				if (o.Tare > 0M)
					PrintNormalString((x) => x.Left(Localize("Тарой")).Right(o.Tare.ToString("0.00", CultureInfo.InvariantCulture)));
				if (o.Card > 0M)
					PrintNormalString((x) => x.Left(Localize("Платежной картой")).Right(o.Card.ToString("0.00", CultureInfo.InvariantCulture)));
				PrintSeparator('-', 19);
			}
		}

		private void PrintOperations(IEnumerable<MoneyPlacementOperationView> operations)
		{
			// Placements print in the order given, with the same two-row layout and closing dash
			// line as operations.
			foreach (MoneyPlacementOperationView mp in operations)
			{
				PrintNormalString((x) => x.Left(Localize(AbstractReportPrinter.GetPluralMoneyPlacementTypeDescription(mp.Type))).Right(mp.TotalCount.ToString("0000")));
				PrintNormalString((x) => x.Left(mp.Count.ToString("0000")).Right(mp.Amount.ToString("0.00", CultureInfo.InvariantCulture)));
				PrintSeparator('-', 19);
			}
		}

		protected override void PrintAdditionalExceptionContext(Exception exception)
		{
			// With no report data set, no extra context is printed.
			if (ReportData == null)
				return;

			// The line length comes from the device's normal-font settings on Context.Printer, and
			// the lines are printed there directly, not through CurrentPrinter.
			IFontSettings fontSettings = Context.Printer.ReadFontSettings(PrinterFont.NORMAL);

			string line =
				"Для получения отчета пройдите в 'Рабочее место клиента системы (РМКС)', системы '" +
				"Программный фискализатор 3.0.1" + "'";

			// Pieces are centered as the wrap produces them, without the trimming that
			// PrintWrapSmartCenter applies.
			foreach (string l in line.WrapSmartTo((int)fontSettings.LineLength, "\n", ' ').Split(new char[] { '\n' }))
			{
				string text = l;
				Context.Printer.PrintNormalString((x) => x.Center(text));
			}
		}
	}
}
