/*
 * Holds the report data and document language shared by printers built on Z/X report data. SetData
 * and SetDocumentLanguage return the printer, so the calls chain. SetData must run before
 * printing, because the header reads ReportData without a null check. Localize is overridden so
 * that every label, including those printed by the base header, is translated into
 * DocumentLanguage.
 */
using System.Globalization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports.Base
{
	public abstract class AbstractZXReportBasedPrinter : AbstractReportPrinter
	{
		protected ZXReportData ReportData { get; private set; }
		protected string DocumentLanguage { get; private set; }

		protected AbstractZXReportBasedPrinter(DeviceContext context)
			: base(context)
		{
			// Starts as the context's language until SetDocumentLanguage replaces it.
			DocumentLanguage = Context.DocumentLanguage;
		}

		public AbstractZXReportBasedPrinter SetData(ZXReportData reportData)
		{
			ReportData = reportData;
			return this;
		}

		public AbstractZXReportBasedPrinter SetDocumentLanguage(string documentLanguage)
		{
			// The value goes through validation before it is stored, so a value that fails the
			// check never replaces the current language.
			DocumentLanguageHelper.AssertIsValid(documentLanguage);
			DocumentLanguage = documentLanguage;
			return this;
		}

		/// <summary>
		/// Prints four rows, each with a zero-padded count and a label on the left and the amount
		/// on the right. A count of 7 prints as 0007, and an amount of 1234.5 prints as 1234.50
		/// with a dot separator whatever the system culture is.
		/// </summary>
		protected void PrintOperations(long sellCount, long buyCount, long sellReturnCount, long buyReturnCount, decimal sellAmount, decimal buyAmount, decimal sellReturnAmount, decimal buyReturnAmount)
		{
			PrintNormalString((x) => x.Left(sellCount.ToString("0000") + " " + Localize("ПРОДАЖ")).Right(sellAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(buyCount.ToString("0000") + " " + Localize("ПОКУПОК")).Right(buyAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(sellReturnCount.ToString("0000") + " " + Localize("ВОЗВР. ПРОДАЖ")).Right(sellReturnAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(buyReturnCount.ToString("0000") + " " + Localize("ВОЗВР. ПОКУПОК")).Right(buyReturnAmount.ToString("0.00", CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// The same four rows without counts, used for accumulated amounts.
		/// </summary>
		protected void PrintOperations(decimal sellAmount, decimal buyAmount, decimal sellReturnAmount, decimal buyReturnAmount)
		{
			PrintNormalString((x) => x.Left(Localize("ПРОДАЖ")).Right(sellAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(Localize("ПОКУПОК")).Right(buyAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(Localize("ВОЗВР. ПРОДАЖ")).Right(sellReturnAmount.ToString("0.00", CultureInfo.InvariantCulture)));
			PrintNormalString((x) => x.Left(Localize("ВОЗВР. ПОКУПОК")).Right(buyReturnAmount.ToString("0.00", CultureInfo.InvariantCulture)));
		}

		protected override void PrintHeader(string reportName)
		{
			base.PrintHeader(reportName);
			// The creation time and shift number follow the common header lines, so they sit
			// directly above whatever the subclass prints next.
			PrintNormalString((x) => x.Center(ReportData.ReportCreationDateTime.ToShortDateTimeString()));
			PrintNormalString((x) => x.Center(string.Format(Localize("СМЕНА №{0}"), ReportData.WorkSessionNumber)));
		}

		protected override string Localize(string text)
		{
			return text.Localize(DocumentLanguage);
		}
	}
}
