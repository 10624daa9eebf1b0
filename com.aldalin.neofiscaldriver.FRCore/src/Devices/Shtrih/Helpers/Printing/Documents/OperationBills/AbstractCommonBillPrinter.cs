/*
 * Turns the device commands captured for one fiscal operation into a printed bill through the base
 * class's PRINT helpers. A concrete printer first receives its shared state (the command buffer,
 * the operation request and extracted operation bytes) through SetExecutionContext. It then calls
 * the header, body and footer helpers in whatever order its bill needs. PrintCommonBody walks the
 * buffer and sends each command, by its message code, to a matching Process overload that emits
 * item, modifier, print and close-ticket lines. The close-ticket step also uses the operation
 * request to build the tax summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
	/// <summary>
	/// T is constrained to the deriving class itself, so SetExecutionContext can return the
	/// concrete printer and calls can be chained on it.
	/// </summary>
	public abstract class AbstractCommonBillPrinter<T> : AbstractDocumentPrinter where T : AbstractCommonBillPrinter<T>
	{
		// ISESF
		protected IISESFMeasureUnitRegistry ISESFMeasureUnitRegistry { get; }
		
		protected AbstractCommonBillPrinter(DeviceContext deviceContext) : base(deviceContext)
		{
			// The measure-unit registry is read from the static specifications once, at
			// construction, and MEASURE_UNIT resolves item unit codes against it.
			ISESFMeasureUnitRegistry = ISESFGeneralSpecifications.MeasureUnitsRegistry;
        }

        protected BillPrinterBuffer BillPrinterBuffer { get; set; }
		
		protected AbstractComplexOperationRequest OperationRequest{ get; set; }

		protected byte[] ExtractedOperationData { get; set; }

		/// <summary>
		/// Copies the three references from the helper without checking them; the null checks run
		/// later, in AssertExecutionContext. Returns this cast to T for chaining.
		/// </summary>
		internal T SetExecutionContext(BillPrinterHelper executionContext)
		{
            BillPrinterBuffer = executionContext.BillPrinterBuffer;

			OperationRequest = executionContext.OperationRequest;

			ExtractedOperationData = executionContext.ExtractedOperationData;

            return (T) this;
        }

		protected override void AssertExecutionContext() 
		{
			base.AssertExecutionContext();

			// Only the buffer and the request are required here; ExtractedOperationData may still
			// be null after this check passes.
			ASSERT_INTERNAL_EC_SET();
        }

		private void ASSERT_INTERNAL_EC_SET()
		{
			BillPrinterBuffer.AssertIsNotNull().Return<AssertionException>("[BillPrinterBuffer] context is not specified");

			OperationRequest.AssertIsNotNull().Return<AssertionException>("[OperationRequest] context is not specified");
		}

        protected void PrintCommonHeader(DateTimeOffset operationDateTime, string operationType, string ofdDocumentNumber, string documentNumber)
		{
			// Strips any leading or trailing square brackets and upper-cases the value to form the
			// localization key, so "[sell]" becomes "SELL".
			operationType = operationType.Trim('[', ']').ToUpper();

			var documentTitle = LOCALIZE(operationType);

			PRINT_HEADER(x =>
			{
				x.DocumentDateTime = operationDateTime;

				x.DocumentTitle = documentTitle;

				x.DocumentNumber = FORMAT(ACCORDING_TO<string>(COMMON_DOCUMENT_NUMBER_FORMAT), documentNumber);
			});

			// With no OFD document number, the fiscal-sign line falls back to the local document
			// number followed by a localized suffix, for example "123" plus that suffix.
			var fiscalSignString = (ofdDocumentNumber.IsNotEmpty() ? ofdDocumentNumber : documentNumber + LOCALIZE("(автономный)"));

			PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("ФП")).RIGHT(fiscalSignString));
        }

		protected void PrintCommonBody()
		{
			foreach (var messageHandler in BillPrinterBuffer)
			{
				PrintBodyHandler(messageHandler);
			}
		}

		protected void PrintBodyHandler(AbstractMessageHandler messageHandler)
		{
            // Dispatches on the received command code and casts the handler to the type tied to
            // that code. The four trade codes share one overload. Any code not listed here prints
            // nothing.
            switch (messageHandler.ReceivedMessage.Code)
            {
				case 0x8d:
					Process((OpenTicketMessageHandler) messageHandler); break;

				case 0x12:
					Process((PrintBoldStringMessageHandler) messageHandler); break;

				case 0x17:
					Process((PrintStringMessageHandler) messageHandler); break;

				case 0x2f:
					Process((PrintStringWithSpecialFontMessageHandler) messageHandler); break;

				case 0xc1:
					Process((PrintGraphicMessageHandler) messageHandler); break;

				case 0xc2:
					Process((PrintBarcodeMessageHandler) messageHandler); break;

				case 0xc3:
					Process((PrintGraphicExtendedMessageHandler) messageHandler); break;

				case 0xc5:
					Process((PrintLineMessageHandler) messageHandler); break;

				case 0x80:
				case 0x81:
				case 0x82:
				case 0x83:
					Process((BaseTradeMessageHandler) messageHandler); break;

				case 0x86:
					Process((DiscountMessageHandler) messageHandler); break;

				case 0x87:
					Process((MarkupMessageHandler) messageHandler); break;

				case 0x85:
					Process((CloseTicketMessageHandler) messageHandler); break;
			}
		}

		/// <summary>
		/// An open-ticket command produces no printed output.
		/// </summary>
		protected void Process(OpenTicketMessageHandler messageHandler)
		{
			
		}

		protected void Process(PrintBoldStringMessageHandler messageHandler)
		{
			// Bit 1 of the command flags gates printing; when it is clear, the text is skipped
			// entirely.
			if (messageHandler.Flags.Bit(1))
			{
				PRINT(BOLD_TEXT, messageHandler.TextData);
			}
		}

		protected void Process(PrintStringMessageHandler messageHandler)
		{
			if (messageHandler.Flags.Bit(1))
			{
				PRINT(NORMAL_TEXT, messageHandler.TextData);
			}
		}

        protected void Process(PrintStringWithSpecialFontMessageHandler messageHandler)
		{
			if (messageHandler.Flags.Bit(1))
			{
                // The font is looked up by the number sent in the command from the emulator font
                // set in the device context.
                var printerFont = DeviceContext.EmulatorFonts.GetFont(messageHandler.FontNumber);

                PRINT(printerFont, messageHandler.TextData);
			}
		}

		protected void Process(PrintGraphicMessageHandler messageHandler)
		{
			// Loads the stored graphic between the requested start and end lines, prints it, then
			// blocks the calling thread for 200 ms.
			IGraphic graphic = DeviceContext.GraphicStorage.Get(messageHandler.StartLine, messageHandler.EndLine);

			PrinterDriver.PrintGraphic(graphic);

			Thread.Sleep(200);
		}

		protected void Process(PrintBarcodeMessageHandler messageHandler)
		{
			// The barcode is passed to the printer driver as received in the command.
			PrinterDriver.PrintBarcode(messageHandler.BarCode);
		}

        protected void Process(PrintGraphicExtendedMessageHandler messageHandler)
		{
			IGraphic graphic = DeviceContext.GraphicStorage.Get(messageHandler.StartLine, messageHandler.EndLine);

			PrinterDriver.PrintGraphic(graphic);

			Thread.Sleep(200);
		}

        protected void Process(PrintLineMessageHandler messageHandler)
		{
			// The line graphic data and its repeat count go straight to the driver.
			PrinterDriver.PrintLine(messageHandler.RepeatCount, messageHandler.GraphicInfo);
		}

		protected void Process(BaseTradeMessageHandler messageHandler)
		{
			// Builds the item title. When excise stamps are enabled, a stamp that is still
			// non-empty after trimming and removing control characters is prepended. For example,
			// stamp "ABC" and text "Milk" give "(ABC) Milk".
			var resultingText = messageHandler.Text;

			if (DeviceContext.FiscalizationConfiguration.PrintExciseStamp)
			{
				var exciseStamp = messageHandler.ExciseStamp?.Trim().Exclude(System.Globalization.UnicodeCategory.Control);

				if (exciseStamp.IsNotEmpty())
				{
					resultingText = "({0}) {1}".FillWith(exciseStamp, resultingText);
				}
			}

			if (resultingText?.Trim().IsNotEmpty() == true)
			{
				PRINT(NORMAL_TEXT, resultingText, ALIGNED_LEFT);
			}

            // The quantity line appears when the settings force it, or otherwise only when the
            // quantity is not exactly 1. Quantity 2 and price 15.5 give "2.000", the unit label,
            // "X" and "15.50" joined together. SKIP_EMPTY filters the four parts, so an absent
            // unit is left out.
            if (SettingsTable.PrintSingleQuantity || (messageHandler.Quantity != decimal.One))
			{
                PRINT(NORMAL_TEXT, AGGREGATE_EXPRESSION_PARTS(SKIP_EMPTY
					(
                        FORMAT("{0:0.000}", messageHandler.Quantity),
						LOCALIZE(DESCRIPTOR_OF(MEASURE_UNIT(messageHandler.MeasureUnitCode))),
						"X",
						FORMAT("{0:0.00}", messageHandler.Price)
					)), ALIGNED_RIGHT);
			}

			// The section name goes on the left only for a non-null section with a non-zero
			// number. The right side is "=" plus the amount, followed by the sorted tax short
			// names joined together and prefixed with "_" when there are any. For example, amount
			// 31 with one tax named "A" gives "=31.00_A".
			PRINT(NORMAL_TEXT, x => x.LEFT(
                                          (messageHandler.Section != null && messageHandler.Section.Number != 0)
                                                  ? messageHandler.Section.Name
                                                  : EMPTY
                                           )
                                      .RIGHT(FORMAT("={0:0.00}{1}",
											messageHandler.Amount,
											messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, EMPTY).IfNotEmpty(y => $"_{y}")
										)
									)
						                            );
		}
		
		/// <summary>
		/// A null code yields a null unit instead of a registry lookup.
		/// </summary>
		protected ISESFMeasureUnit MEASURE_UNIT(string measureUnitCode) => measureUnitCode != null ? ISESFMeasureUnitRegistry[measureUnitCode] : null;

		/// <summary>
		/// Builds the localization key for a unit from its code, such as "[ISESF|MU|796]" for code
		/// "796"; a null unit yields null.
		/// </summary>
		private string DESCRIPTOR_OF(ISESFMeasureUnit measureUnit) => measureUnit != null ? FORMAT("[ISESF|MU|{0}]", measureUnit.Code) : null;

		protected void Process(DiscountMessageHandler messageHandler)
		{
			// Blank or null discount text is skipped. The amount line below uses the same
			// "=amount_taxes" format as item lines.
			if (messageHandler.Text?.Trim().IsNotEmpty() == true)
			{
				PRINT(NORMAL_TEXT, messageHandler.Text, ALIGNED_LEFT);
			}

            PRINT(NORMAL_TEXT, x =>
			                        x.LEFT(LOCALIZE("СКИДКА"))
			                         .RIGHT(FORMAT("={0:0.00}{1}",
				                                       messageHandler.Amount,
				                                       messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, EMPTY).IfNotEmpty(y => $"_{y}")
				                                      )));
		}

		protected void Process(MarkupMessageHandler messageHandler)
		{
            // Same layout as the discount line, with the markup label.
            if (messageHandler.Text?.Trim().IsNotEmpty() == true)
			{
				PRINT(NORMAL_TEXT, messageHandler.Text, ALIGNED_LEFT);
			}

            PRINT(NORMAL_TEXT, x =>
			                        x.LEFT(LOCALIZE("НАДБАВКА"))
			                         .RIGHT(FORMAT("={0:0.00}{1}",
				                                       messageHandler.Amount,
				                                       messageHandler.Taxes.OrderBy(y => y).ToString(y => y.ShortName, EMPTY).IfNotEmpty(y => $"_{y}")
				                                      )));
		}

		protected void Process(CloseTicketMessageHandler messageHandler)
		{
			// The request stored by SetExecutionContext supplies the taxable entries for the tax
			// summary.
			PrintCloseTicketMessage(messageHandler, OperationRequest);
		}

		protected void PrintCloseTicketMessage(CloseTicketMessageHandler closeTicketMessageHandler, AbstractComplexOperationRequest request)
		{
			if (closeTicketMessageHandler.Text?.Trim().IsNotEmpty() == true)
			{
				PRINT(NORMAL_TEXT, closeTicketMessageHandler.Text, ALIGNED_LEFT);
			}

			// The subtotal and modifier lines appear only when a check-level modifier is present.
			// The modifier amount is printed through Math.Abs, so -5 appears as "=5.00".
			if (closeTicketMessageHandler.ModifierType != null)
			{
                PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("ВСЕГО")).RIGHT(FORMAT("={0:0.00}", closeTicketMessageHandler.TotalAmount)));

				PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("СКИДКА") + " " + FORMAT("{0:0.00}%", closeTicketMessageHandler.ModifierPercent)).RIGHT(FORMAT("={0:0.00}", Math.Abs(closeTicketMessageHandler.ModifierAffectedAmount))));
			}

            PRINT(TOTAL_TEXT, x => x.LEFT(LOCALIZE("ИТОГ")).RIGHT(FORMAT("={0:0.00}", closeTicketMessageHandler.AffectedAmount)));

			// Payments without a type or with a zero value are dropped, and the rest are printed
			// in payment-type number order.
			var payments = closeTicketMessageHandler.Payments.Where(x => x.Type != null && x.Value != decimal.Zero).OrderBy(x => x.Type.Number).ToList();

			foreach (var localPayment in payments)
			{
				PRINT(NORMAL_TEXT, x => x.LEFT(" " + LOCALIZE(localPayment.Type.Name.ToUpperInvariant())).RIGHT(FORMAT("={0:0.00}", localPayment.Value)));
			}

			// The change line is printed only for a non-zero change amount.
			if (closeTicketMessageHandler.ChangeAmount != decimal.Zero)
			{
				PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("СДАЧА")).RIGHT(FORMAT("={0:0.00}", closeTicketMessageHandler.ChangeAmount)));
			}

			// Groups every affected tax from the request's taxable entries by tax group and sums
			// each group. Two entries of 10 and 5 in one group become a single line of 15.
			var affectedTaxes = request.FetchTaxableEntries().SelectMany(x => x.AffectedTaxes).GroupBy(x => x.TaxGroup).Select(x => new AffectedTax(x.Key, x.Sum(y => y.AffectedSum))).ToList();

			// The summary is printed only when at least one group has a non-zero percent; in that
			// case zero-percent groups are listed too.
			if (affectedTaxes.Any(x => x.TaxGroup.Percent != decimal.Zero))
			{
				foreach (var localAffectedTax in affectedTaxes)
				{
					var affectedTaxGroup = localAffectedTax.TaxGroup;

					PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("ПО НАЛОГУ") + " " + affectedTaxGroup.Kind.ShortName).RIGHT(FORMAT("{0:0.00}%", affectedTaxGroup.Percent)));
					PRINT(NORMAL_TEXT, x => x.LEFT(" " + LOCALIZE(affectedTaxGroup.Name.Trim().ToUpperInvariant())).RIGHT(FORMAT("={0:0.00}", localAffectedTax.AffectedSum)));
				}
			}

            // Customer details always come after the tax summary, and only when the configuration
            // enables them.
            PrintCustomerInfo(closeTicketMessageHandler);
		}

		private void PrintCustomerInfo(CloseTicketMessageHandler messageHandler)
		{
			if (DeviceContext.FiscalizationConfiguration.PrintCustomerInfo)
			{
                PrintCustomerData(ProvideCustomerData(messageHandler));
            }
		}
		
		private void PrintCustomerData(KeyValuePair<string, string>[] customerData)
		{
			// With no customer values, nothing is printed, not even the separator.
			if (customerData.IsEmpty()) return;
            
			PRINT_SEPARATOR_BLOCK('-');
            
			PRINT_WRAPED(NORMAL_TEXT, LOCALIZE("Информация о покупателе"), ALIGNED_CENTER);
			
			foreach (var customerDataEntry in customerData)
			{
				var dataTitle = customerDataEntry.Key;
				var dataValue = customerDataEntry.Value;
				
				PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE(dataTitle)).RIGHT(dataValue));
			}

			// The closing separator is added only when HEADER_AT_THE_END is set.
			if (HEADER_AT_THE_END)
			{
				PRINT_SEPARATOR_BLOCK('-');
			}
		}
		
		private static KeyValuePair<string, string>[] ProvideCustomerData(CloseTicketMessageHandler messageHandler)
		{
			// The keys double as localization keys for the line titles. NotEmpty drops entries
			// whose value is empty, so only supplied fields are printed.
			return new[]
			{
				new KeyValuePair<string, string>("ИИН(БИН)", messageHandler.CustomerBIN),
				new KeyValuePair<string, string>("Телефон",  messageHandler.CustomerPhone),
				new KeyValuePair<string, string>("E-mail",   messageHandler.CustomerEmail),
			}.NotEmpty(x => x.Value).ToArray();
		}

        protected void PrintFiscalLogo(bool printOFDUrl)
		{
			// Prints a centered fiscal-bill title padded with '=' characters.
			PRINT(NORMAL_TEXT, x => x.PLACEHOLDER('=').CENTER(LOCALIZE("[Фискальный чек]")));
			

			var infoBlock = DeviceContext.FiscalMemory.Info;

			var ofdTypeString = infoBlock.OFDType;
			// The OFD type is resolved from the code stored in the fiscal memory info, and its
			// name is printed as a localization key.
			var ofdType       = OFDType.GetByCode(ofdTypeString);

			PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE(ofdType.Name)));


			// The OFD URL is printed, wrapped and left-aligned, only when the caller asks for it.
			if (!printOFDUrl) return;

			var ofdUrl = infoBlock.OFDUrl;
			PRINT_WRAPED(NORMAL_TEXT, ofdUrl, ALIGNED_LEFT);
		}

		protected void PrintSystemDescription()
		{
			// Prints a dashed separator, then one fixed, localized system-description line.
			PRINT_SEPARATOR_BLOCK('-');

			PRINT(NORMAL_TEXT, LOCALIZE("КС «Программный фискализатор 3.0.1»"), ALIGNED_LEFT);
		}

		protected void PrintSellOperationPromo(bool printAsString)
		{
			
			// Promo printing is delegated to a separate printer that shares this device context
			// and printer driver. It is fed the extracted operation bytes, which the context
			// assertion does not require to be set.
			new SellOperationPromoPrinter(DeviceContext)

				.SetPrintMode(printAsString)
                
				.SetPrinter(PrinterDriver)

				.Print(ExtractedOperationData);
		}
	}
}
