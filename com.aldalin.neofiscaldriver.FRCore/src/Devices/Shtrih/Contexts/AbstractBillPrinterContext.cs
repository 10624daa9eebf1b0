/*
 * Prints receipt text on a printer driver taken from a device context, using flags from a settings
 * table and cliche and advertising lines from a bill-texts table. Callers queue message handlers
 * with AddToBuffer. A derived class then builds a receipt from the header helpers, PrintCommonBody
 * (which replays each buffered handler by its received message code) and footer helpers such as
 * the QR code, advertising and the knife cut. ExtractedOperationData and OFDOperationRequest hold
 * per-receipt state that the promo and close-ticket printing read. Clear resets that state
 * together with the buffer.
 */
using System;
using System.Globalization;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using System.Threading;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
	/// <summary>
	/// Abstract with a protected constructor, so only subclasses create instances; all printing
	/// helpers share the buffer and the per-receipt state declared below.
	/// </summary>
	public abstract class AbstractBillPrinterContext
	{
		protected DeviceContext DeviceContext { get; }
		protected TablesManager TablesManager { get; }
		protected AbstractSettingsTable SettingsTable { get; }
		protected BillTextsTable BillTextsTable { get; set; }
		protected PrinterDriver CURRENT_PRINTER { get; set; }
		/// <summary>
		/// True only when the stored value is exactly 1; any other value, 2 included, gives false.
		/// </summary>
		protected bool HeaderAtTheEnd { get { return SettingsTable["PrintHeader"] == 1; } }
		protected bool ClicheEnabled { get { return SettingsTable["ClicheEnabled"] == 1; } }
		/// <summary>
		/// The settings key is looked up by this exact spelling, so it must match the table's key
		/// character for character.
		/// </summary>
		protected bool AdvertisingEnabled { get { return SettingsTable["AdvertasingEnabled"] == 1; } }
		/// <summary>
		/// Returns the raw byte rather than a flag; PrintCutOnEnd maps it to a cut mode.
		/// </summary>
		protected byte CutOnEndFlag { get { return SettingsTable["CutOnEnd"]; } }

		/// <summary>
		/// CURRENT_PRINTER is captured once here, but the wrap helpers measure line length through
		/// DeviceContext.Printer on every call, so the two can differ if either is replaced later.
		/// </summary>
		protected AbstractBillPrinterContext(DeviceContext deviceContext)
		{
			DeviceContext = deviceContext;

			TablesManager = DeviceContext.TablesManager;
			SettingsTable = TablesManager.Get<AbstractSettingsTable>();
			BillTextsTable = TablesManager.Get<BillTextsTable>();

			CURRENT_PRINTER = DeviceContext.Printer;

			BillPrinterBuffer = new BillPrinterBuffer();
		}

		#region Properties

		/// <summary>
		/// Passed as is to the promo printer by PrintSellOperationPromo.
		/// </summary>
		protected byte[] ExtractedOperationData { get; set; }
		/// <summary>
		/// Read when a close-ticket handler is replayed; PrintCloseTicketMessage dereferences it,
		/// so it must be set before PrintCommonBody reaches a 0x85 handler.
		/// </summary>
		protected AbstractComplexOperationRequest OFDOperationRequest { get; set; }
		protected BillPrinterBuffer BillPrinterBuffer { get; }

		#endregion

		#region Public Methods

		/// <summary>
		/// The constraint admits only handlers that are both message handlers and marked
		/// IBillIncludable; PrintCommonBody later replays each buffered handler.
		/// </summary>
		public void AddToBuffer<T>(T messageHandler) where T : AbstractMessageHandler, IBillIncludable
		{
			BillPrinterBuffer.Add(messageHandler);
		}

		/// <summary>
		/// Resets the buffer and both pieces of per-receipt state, so nothing from one receipt
		/// leaks into the next.
		/// </summary>
		public void Clear()
		{
			BillPrinterBuffer.Clear();
			ExtractedOperationData = null;
			OFDOperationRequest = null;
		}

		/// <summary>
		/// Skip works on enumeration order and the sort by Number happens afterwards. With RowCount
		/// 10, Skip(4) keeps the last six rows enumerated; they are then sorted and empty ones
		/// dropped. With fewer than six rows the negative count skips nothing, so every row is
		/// printed.
		/// </summary>
		public void PrintCliche()
		{
			if (!ClicheEnabled)
				return;

			// Выводим последние 6 строк из таблицы 17
			var clicheLines = BillTextsTable.Skip(BillTextsTable.RowCount - 6)
				.OrderBy(x => x.Number)
				.Select(x => x.Value)
				.Where(x => x.IsNotEmpty());

			foreach (var localLine in clicheLines)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(localLine));
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Prints the taxpayer name centered and wrapped, then at most one address, then
		/// label/value pairs, then the operation time with the current user's requisites.
		/// </summary>
		protected void PrintBaseHeader(DateTime operationDateTime)
		{
			PrintWrapSmartCenter(DeviceContext.FiscalMemory.Info.TaxPayer);
			// Only the address matching PrintAddressType is printed, and only when it is
			// non-empty; any other address type prints no address.
			if (DeviceContext.PrintAddressType == PrintAddressType.SHORT && !string.IsNullOrEmpty(DeviceContext.FiscalMemory.Info.ShortAddress))
				PrintWrapSmartCenter(DeviceContext.FiscalMemory.Info.ShortAddress);
			if (DeviceContext.PrintAddressType == PrintAddressType.LONG && !string.IsNullOrEmpty(DeviceContext.FiscalMemory.Info.Address))
				PrintWrapSmartCenter(DeviceContext.FiscalMemory.Info.Address);
			
			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("ИИН(БИН)")).Right(DeviceContext.FiscalMemory.Info.BIN));
			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("ЗНМ")).Right(DeviceContext.FiscalMemory.Info.SerialNumber));
			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("РНМ")).Right(DeviceContext.FiscalMemory.Info.RNM));
			CURRENT_PRINTER.PrintNormalString(x => x.Left(operationDateTime.ToString("dd.MM.yyyy HH:mm")).Right(DeviceContext.GetCurrentUser().Requisites));
		}

		/// <summary>
		/// The OFD name is resolved from the stored code through OFDType.GetByCode before
		/// localization; the URL lines follow only when printOFDUrl is true.
		/// </summary>
		protected void PrintFiscalLogo(bool printOFDUrl)
		{
			CURRENT_PRINTER.PrintNormalString(x => x.Placeholder('=').Center(Localize("[Фискальный чек]")));
			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize(OFDType.GetByCode(DeviceContext.FiscalMemory.Info.OFDType).Name)));

            if (!printOFDUrl) return;

			// The URL is wrapped to the normal-font line length, split on newline characters, and
			// each piece is printed left-aligned.
			var ofdSubLines = DeviceContext.FiscalMemory.Info.OFDUrl
				.WrapSmartTo(DeviceContext.Printer.NormalFontLineLength())
				.Split('\n');

			foreach (var localLine in ofdSubLines)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(localLine));
		}

		/// <summary>
		/// Builds a QR printer from the device's QR configuration and prints the given bytes,
		/// either as a string or as a graphic depending on PrintQRCodeAsString.
		/// </summary>
		protected void PrintQRCode(byte[] sourceData)
		{
			new QRCodePrinter(DeviceContext)
				.SetPrintMode(DeviceContext.PrintQRCodeAsString)
				.SetPrinter(CURRENT_PRINTER)
				.SetECCLevel(DeviceContext.QRCodeConfiguration.ECCLevel)
				.SetScale(DeviceContext.QRCodeConfiguration.Scale)
				.SetGraphicAreaFillFactor(DeviceContext.QRCodeConfiguration.GraphicAreaFillFactor)
				.Print(sourceData);
		}

		/// <summary>
		/// A dashed separator followed by two fixed, localized description lines.
		/// </summary>
		protected void PrintSystemDescription()
		{
			CURRENT_PRINTER.PrintNormalString(x => x.Placeholder('-').Center("-"));

			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("КС «Программный фискализатор 3.0.1»")));
			CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("Внесена в реестр РК под номером 181")));
        }

		/// <summary>
		/// Uses the rows before the last six, the complement of PrintCliche. With RowCount 10,
		/// Take(4) yields the first four rows; with fewer than six rows the negative count yields
		/// none.
		/// </summary>
		protected void PrintAdvertising()
		{
			if (!AdvertisingEnabled)
				return;

			var advertisingLines = BillTextsTable.Take(BillTextsTable.RowCount - 6)
				.OrderBy(x => x.Number)
				.Select(x => x.Value)
				.Where(x => x.IsNotEmpty());

			foreach (var localLine in advertisingLines)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(localLine));
		}

		/// <summary>
		/// The bytes come from ExtractedOperationData, so the promo reflects whatever the current
		/// receipt stored there.
		/// </summary>
		protected void PrintSellOperationPromo(bool printAsString)
		{
			new SellOperationPromoPrinter(DeviceContext)
				.SetPrintMode(printAsString)
				.SetPrinter(CURRENT_PRINTER)
				.Print(ExtractedOperationData);
		}

		/// <summary>
		/// Splits long text into several centered lines instead of letting one line overflow the
		/// printer width.
		/// </summary>
		protected void PrintWrapSmartCenter(string text)
		{
			var subLines = text
				.WrapSmartTo(DeviceContext.Printer.NormalFontLineLength())
				.Split('\n');

			foreach (var localLine in subLines)
				CURRENT_PRINTER.PrintNormalString(x => x.Center(localLine));
		}

		/// <summary>
		/// 0 means no cut, 1 a full cut and 2 a partial cut; any other value falls through the
		/// switch without cutting.
		/// </summary>
		protected void PrintCutOnEnd()
		{
			Log.Debug("Вызвана отрезка при закрытии чека. CutOnEndFlag имеет значение: " + CutOnEndFlag);
			switch (CutOnEndFlag)
			{
				case 0:
					break;
				case 1:
					CURRENT_PRINTER.PerformSafeKnifeCut(PrinterCutMode.Full);
					break;
				case 2:
					CURRENT_PRINTER.PerformSafeKnifeCut(PrinterCutMode.Partial);
					break;
			}
		}

		/// <summary>
		/// The operation type is stripped of square brackets and upper-cased before localization,
		/// so "[x-report]" becomes "X-REPORT"; the localization keys must therefore be upper-case.
		/// ToUpper uses the current culture.
		/// </summary>
		protected void PrintServiceHeader(DateTime operationDateTime, string synchronizedWithOFD, string operationType, string documentNumber)
		{
			operationType = operationType.Trim('[', ']').ToUpper();

			PrintCliche();
			PrintBaseHeader(operationDateTime);
			
			CURRENT_PRINTER
				.PrintNormalString(x => x.Left(Localize(operationType) + " " + synchronizedWithOFD).Right("#{0}", documentNumber));
		}

		/// <summary>
		/// Amounts are formatted with the invariant culture, so 1234.5 prints as "=1234.50"
		/// whatever the system locale.
		/// </summary>
		protected void PrintServiceBody(decimal amount)
		{
			CURRENT_PRINTER
				.PrintTotalString(x => x.Left(Localize("ИТОГ")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", amount)));
		}

		/// <summary>
		/// Like the service header, but the operation line carries no OFD status, and a fiscal-sign
		/// line is added.
		/// </summary>
		protected void PrintCommonHeader(DateTime operationDateTime, string operationType, string ofdDocumentNumber, string documentNumber)
		{
			operationType = operationType.Trim('[', ']').ToUpper();

			PrintCliche();
			PrintBaseHeader(operationDateTime);

			CURRENT_PRINTER
				.PrintNormalString(x => x.Left(Localize(operationType)).Right("#{0}", documentNumber));

			// With no OFD number, the document number is marked offline: "57" becomes "57"
			// followed directly by the localized "(автономный)", with no space.
			var fiscalSignString = string.IsNullOrEmpty(ofdDocumentNumber) ? documentNumber + Localize("(автономный)") : ofdDocumentNumber;
			CURRENT_PRINTER.PrintNormalString(x =>
				x.Left(Localize ("ФП")).Right(fiscalSignString));
		}

		/// <summary>
		/// Replays the queued handlers through PrintBodyHandler in the order the buffer enumerates
		/// them.
		/// </summary>
		protected void PrintCommonBody()
		{
			foreach (var messageHandler in BillPrinterBuffer)
			{
				PrintBodyHandler(messageHandler);
			}
		}

		/// <summary>
		/// Dispatches on the received command code. Each cast assumes the handler type matches its
		/// code, so a mismatch throws InvalidCastException. Codes 0x80 to 0x83 share the trade
		/// printer, and codes not listed print nothing.
		/// </summary>
		protected void PrintBodyHandler(AbstractMessageHandler messageHandler)
		{
			switch (messageHandler.ReceivedMessage.Code)
			{
				case 0x8D:
					Process((OpenTicketMessageHandler) messageHandler);
					break;
				case 0x12:
					Process((PrintBoldStringMessageHandler) messageHandler);
					break;
				case 0x17:
					Process((PrintStringMessageHandler) messageHandler);
					break;
				case 0x2F:
					Process((PrintStringWithSpecialFontMessageHandler) messageHandler);
					break;
				case 0xC1:
					Process((PrintGraphicMessageHandler) messageHandler);
					break;
				case 0xC2:
					Process((PrintBarcodeMessageHandler) messageHandler);
					break;
				case 0xC3:
					Process((PrintGraphicExtendedMessageHandler) messageHandler);
					break;
				case 0xC5:
					Process((PrintLineMessageHandler) messageHandler);
					break;
				case 0x80:
				case 0x81:
				case 0x82:
				case 0x83:
					Process((BaseTradeMessageHandler) messageHandler);
					break;
				case 0x86:
					Process((DiscountMessageHandler) messageHandler);
					break;
				case 0x87:
					Process((MarkupMessageHandler) messageHandler);
					break;
				case 0x85:
					Process((CloseTicketMessageHandler) messageHandler);
					break;
			}
		}

		/// <summary>
		/// Opening a ticket adds no lines to the receipt body.
		/// </summary>
		protected void Process (OpenTicketMessageHandler messageHandler) { }

		protected void Process(PrintBoldStringMessageHandler messageHandler)
		{
			// The text reaches the receipt only when bit 1 of Flags is set; otherwise the string
			// is skipped.
			if (messageHandler.Flags.Bit(1))
				CURRENT_PRINTER.PrintBoldString(messageHandler.TextData);
		}

		protected void Process(PrintStringMessageHandler messageHandler)
		{
			if (messageHandler.Flags.Bit(1))
				CURRENT_PRINTER.PrintNormalString(messageHandler.TextData);
		}

		protected void Process(PrintStringWithSpecialFontMessageHandler messageHandler)
		{
			if (messageHandler.Flags.Bit(1))
			{
				// The font is chosen by the handler's font number from the emulator font set.
				var printerFont = DeviceContext.EmulatorFonts.GetFont(messageHandler.FontNumber);
				CURRENT_PRINTER.PrintFontString(printerFont, messageHandler.TextData);
			}
		}

		protected void Process(PrintGraphicMessageHandler messageHandler)
		{
			// The graphic is taken from stored lines StartLine to EndLine; the 200 ms sleep blocks
			// the calling thread after each graphic.
			var graphic = DeviceContext.GraphicStorage.Get(messageHandler.StartLine, messageHandler.EndLine);
			CURRENT_PRINTER.PrintGraphic(graphic);
			Thread.Sleep(200);
		}

		protected void Process(PrintBarcodeMessageHandler messageHandler) => CURRENT_PRINTER.PrintBarcode(messageHandler.BarCode);

		protected void Process(PrintGraphicExtendedMessageHandler messageHandler)
		{
			var graphic = DeviceContext.GraphicStorage.Get(messageHandler.StartLine, messageHandler.EndLine);

			CURRENT_PRINTER.PrintGraphic(graphic);
			Thread.Sleep(200);
		}

		protected void Process(PrintLineMessageHandler messageHandler) => CURRENT_PRINTER.PrintLine(messageHandler.RepeatCount, messageHandler.GraphicInfo);

		/// <summary>
		/// Prints up to three lines: the title, optionally prefixed by an excise stamp, then
		/// quantity times price, then the amount with section and tax marks.
		/// </summary>
		protected void Process(BaseTradeMessageHandler messageHandler)
		{
			var positionTitle = messageHandler.Text;

			if (DeviceContext.FiscalizationConfiguration.PrintExciseStamp)
			{
				// Control characters are removed from the stamp; a stamp "ABC" with title "Milk"
				// gives "(ABC) Milk".
				var exciseStamp = messageHandler.ExciseStamp?.Trim().Exclude(UnicodeCategory.Control);
				if (exciseStamp.IsNotEmpty())
					positionTitle = "({0}) {1}".FillWith(exciseStamp, positionTitle);
			}

			// A null or whitespace-only title prints no title line.
			if (positionTitle?.Trim().IsNotEmpty() ?? false)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(positionTitle));

			// A quantity of 1 is shown only when PrintSingleQuantity is non-zero; quantity 2.5 at
			// price 100 prints "2.500 X 100.00".
			if (messageHandler.Quantity != 1 || SettingsTable["PrintSingleQuantity"] != 0)
			{
				CURRENT_PRINTER
					.PrintNormalString(x => x.Left(" ").Right(string.Format(CultureInfo.InvariantCulture, "{0:0.000} X {1:0.00}", messageHandler.Quantity, messageHandler.Price)));
			}
            
            // The section name appears only for a non-null section with a non-zero number. The tax
            // short names are ordered and combined by ToString with an empty string argument, then
            // prefixed with "_" only when the result is non-empty, so an amount of 250 with short
            // name "A" prints "=250.00_A".
            CURRENT_PRINTER
                .PrintNormalString(x => x
                .Left((messageHandler.Section != null && messageHandler.Section.Number != 0) ? messageHandler.Section.Name : string.Empty)
                .Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}{1}", messageHandler.Amount, messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, string.Empty).IfNotEmpty(y => "_" + y)))
            );
        }

		/// <summary>
		/// An optional text line, then the discount amount with the same tax-mark suffix as a trade
		/// line.
		/// </summary>
		protected void Process(DiscountMessageHandler messageHandler)
		{
			if (messageHandler.Text.Trim().IsNotEmpty())
				CURRENT_PRINTER.PrintNormalString(x => x.Left(messageHandler.Text));

			CURRENT_PRINTER
				.PrintNormalString(x => x.Left(Localize("СКИДКА")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}{1}", messageHandler.Amount, messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, string.Empty).IfNotEmpty(y => "_" + y))));
		}

		/// <summary>
		/// Mirrors the discount layout but with the markup label.
		/// </summary>
		protected void Process(MarkupMessageHandler messageHandler)
		{
			if (messageHandler.Text.Trim().IsNotEmpty())
				CURRENT_PRINTER.PrintNormalString(x => x.Left(messageHandler.Text));

			CURRENT_PRINTER
				.PrintNormalString(x => x.Left(Localize("НАДБАВКА")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}{1}", messageHandler.Amount, messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, string.Empty).IfNotEmpty(y => "_" + y))));
		}

		/// <summary>
		/// Pairs the close-ticket handler with OFDOperationRequest, the per-receipt request stored
		/// in this context.
		/// </summary>
		protected void Process(CloseTicketMessageHandler messageHandler) => PrintCloseTicketMessage(messageHandler, OFDOperationRequest);

		/// <summary>
		/// Prints the optional text, the subtotal and receipt-wide modifier (when ModifierType is
		/// set), the total, the payments, the change and the tax breakdown.
		/// </summary>
		protected void PrintCloseTicketMessage(CloseTicketMessageHandler closeTicketMessageHandler, AbstractComplexOperationRequest request)
		{
			if (closeTicketMessageHandler.Text.Trim().IsNotEmpty())
				CURRENT_PRINTER.PrintNormalString(x => x.Left(closeTicketMessageHandler.Text));

			if (closeTicketMessageHandler.ModifierType != null)
			{
				CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("ВСЕГО")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", closeTicketMessageHandler.TotalAmount)));
                // Math.Abs makes a negative modifier amount print as positive, so -15 prints
                // "=15.00".
                CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("СКИДКА") + " " + string.Format(CultureInfo.InvariantCulture, "{0:0.00}%", closeTicketMessageHandler.ModifierPercent)).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", Math.Abs(closeTicketMessageHandler.ModifierAffectedAmount))));
			}

			CURRENT_PRINTER.PrintTotalString(x => x.Left(Localize("ИТОГ")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", closeTicketMessageHandler.AffectedAmount)));

			// Payments with no type or a zero value are dropped, and the rest are ordered by
			// payment type number.
			var payments = closeTicketMessageHandler.Payments
				.Where(x => x.Type != null)
				.Where(x => x.Value != 0)
				.OrderBy(x => x.Type.Number)
				.ToList();

			foreach (var localPayment in payments)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(" " + Localize(localPayment.Type.Name.ToUpperInvariant())).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", localPayment.Value)));

			if (closeTicketMessageHandler.ChangeAmount != 0)
				CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("СДАЧА")).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", closeTicketMessageHandler.ChangeAmount)));

			// Affected sums are added up per tax group across all taxable entries: two entries in
			// one group with 10 and 5 yield a single 15.00 line.
			var affectedTaxes = request.FetchTaxableEntries()
				.SelectMany(x => x.AffectedTaxes)
				.GroupBy(x => x.TaxGroup)
				.Select(x => new AffectedTax(x.Key, x.Sum(y => y.AffectedSum)))
				.ToList();

            // The breakdown is printed only if at least one group has a non-zero percent; when it
            // is, zero-percent groups are printed as well.
            if (affectedTaxes.Any(x => x.TaxGroup.Percent != 0))
            {
				foreach (var localAffectedTax in affectedTaxes)
				{
					var affectedTaxGroup = localAffectedTax.TaxGroup;
                        CURRENT_PRINTER.PrintNormalString(x => x.Left(Localize("ПО НАЛОГУ") + " " + affectedTaxGroup.Kind.ShortName).Right(string.Format(CultureInfo.InvariantCulture, "{0:0.00}%", affectedTaxGroup.Percent)));
					CURRENT_PRINTER.PrintNormalString(x => x.Left(" " + Localize(affectedTaxGroup.Name.Trim().ToUpperInvariant())).Right(string.Format(CultureInfo.InvariantCulture, "={0:0.00}", localAffectedTax.AffectedSum)));
				}
            }
		}

		/// <summary>
		/// Translates fixed receipt labels into the device's configured document language.
		/// </summary>
		protected string Localize(string text) => text.Localize(DeviceContext.DocumentLanguage);

		#endregion
	}
}
