using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;
using Xunit;
using Mode = com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums.Mode;

namespace FRCore.Tests.Shtrih
{
    // The IFRService operations (C1..C9) through FRServiceImpl, the object the program hosts over WCF.
    [Collection("FiscalMemory")]
    public class ServiceOperationsTests
    {
        /// <summary>
        /// Matches the password byte ServiceFixture.Send puts after each command code. The error
        /// test uses 31 to get a refusal.
        /// </summary>
        private const int Password = 30;

        private static void Ok(CommandResult result)
        {
            // Success is ERR_00H. On failure the assertion message shows the returned code and
            // message.
            Assert.True(result.Code == Error.ERR_00H.Code, result.Code + " " + result.Message);
        }

        /// <summary>Runs the operations and returns what the FILE printer wrote meanwhile.</summary>
        private static string Printed(Action operations)
        {
            // Remembers the current length of the printer file, so only text written by the
            // operations is returned. A missing file counts as empty.
            long start = File.Exists(ServiceFixture.PrinterOutput) ? new FileInfo(ServiceFixture.PrinterOutput).Length : 0;
            operations();
            using (var stream = File.OpenRead(ServiceFixture.PrinterOutput))
            {
                // Reads from the remembered offset to the end. This assumes the printer only
                // appends and the file exists once the operations have run.
                stream.Position = start;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// Each access builds a new set, so no call can change the set another call gets.
        /// </summary>
        private static HashSet<TaxGroup> First => new HashSet<TaxGroup> { TaxGroup.FIRST };

        [Fact]
        public void C1_EverySettingIsReadAndWrittenThroughItsTableField()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                // SHTRIH-M-FR has no table field for the TTL level of the money box (unbound): refused
                Assert.Equal(Error.ERR_FFH.Code, service.GetSetting(Password, Setting.MoneyBoxTTLState).Code);
                // Every Setting except MoneyBoxTTLState must round-trip: read it, write a
                // different value, then read that value back.
                foreach (Setting setting in Enum.GetValues(typeof(Setting)))
                {
                    if (setting == Setting.MoneyBoxTTLState) continue;
                    var read = service.GetSetting(Password, setting);
                    Ok(read);
                    // A bool is negated and a PaperCutType is set to Partial. Any other value must
                    // unbox as a byte: 1 becomes 2, anything else becomes 1, so the written value
                    // always differs from a read value of 1.
                    object value = read.ResultObject is bool flag ? (object)!flag
                        : read.ResultObject is PaperCutType ? (object)PaperCutType.Partial : (object)(byte)((byte)read.ResultObject == 1 ? 2 : 1);
                    Ok(service.SetSetting(Password, setting, value));
                    Assert.Equal(value, service.GetSetting(Password, setting).ResultObject);
                }
            }
        }

        [Fact]
        public void C2_ClicheAndAdvertisementTextAreKeptInTheBillTextsTable()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                Ok(service.SetClicheText(Password, "ТОО Ромашка\r\nг. Алматы"));
                Ok(service.SetAdvertisementText(Password, "Спасибо за покупку"));
                // The CRLF written is read back with LF line ends, and each line ends with a
                // newline.
                Assert.Equal("ТОО Ромашка\nг. Алматы\n", service.GetClicheText(Password).ResultObject);
                Assert.Equal("Спасибо за покупку\n", service.GetAdvertisementText(Password).ResultObject);
                // the cliche heads the next bill
                string printed = Printed(() => Ok(service.MakeServiceIncome(Password, 1m)));
                // Each cliche line is printed padded with spaces and tagged with the behaviour
                // scheme's code in brackets.
                Assert.Matches("ТОО Ромашка +\\[DEFAULT\\]\\s+г. Алматы ", printed);
            }
        }

        [Fact]
        public void C3_PaymentTypesTaxGroupsAndSectionsTakeTheirParameters()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                Ok(service.SetPaymentTypeParameters(Password, PaymentType.Mobile, "МОБИЛЬНЫЙ"));
                Assert.Equal("МОБИЛЬНЫЙ", service.GetPaymentTypeParameters(Password, PaymentType.Mobile).ResultObject.PrintableName);

                Ok(service.SetTaxGroupParameters(Password, TaxGroup.SECOND, 12m, "НДС 12%"));
                var tax = service.GetTaxGroupParameters(Password, TaxGroup.SECOND).ResultObject;
                Assert.Equal(12m, tax.Percent);
                Assert.Equal("НДС 12%", tax.PrintableName);

                Ok(service.SetSectionParameters(Password, 2, "ОТДЕЛ 2"));
                Assert.Equal("ОТДЕЛ 2", service.GetSectionParameters(Password, 2).ResultObject.PrintableName);
            }
        }

        [Fact]
        public void C4_StateAndRegistersFollowTheFiscalMemory()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                var state = service.ReadState(Password);
                Ok(state);
                // Right after initialization the device reports mode 4, with the work session
                // closed and the printer ready.
                Assert.Equal(Mode.MODE_4, state.ResultObject.Mode);
                Assert.True(state.ResultObject.WorkSessionIsClosed);
                Assert.True(state.ResultObject.IsPrinterReady);
                Assert.Equal(fixture.Ofd.Kkms[0].Registration.RNM, state.ResultObject.RNM);

                Ok(service.MakeServiceIncome(Password, 150m));
                // A cash-in of 150 shows up in money register 241, and operational register 153
                // counts it once. The cash-in also opens the work session.
                Assert.Equal(150m, service.ReadMoneyRegister(Password, 241).ResultObject);
                Assert.Equal(1m, service.ReadOperationalRegister(Password, 153).ResultObject);
                Assert.True(service.ReadState(Password).ResultObject.WorkSessionIsOpen);
            }
        }

        [Fact]
        public void C5_PrinterOperationsReachTheFilePrinter()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                Ok(service.Beep(Password));
                Ok(service.OpenDrawer(Password, 0));
                var font = service.ReadFontParameters(Password, 1);
                Ok(font);
                // Font 1 gives 432 / 12 = 36 characters per line.
                Assert.Equal(432, font.ResultObject.PrintAreaWidth);
                Assert.Equal(12, font.ResultObject.CharacterWidth);

                string printed = Printed(() =>
                {
                    Ok(service.PrintString(Password, "ОБЫЧНАЯ СТРОКА"));
                    Ok(service.PrintBoldString(Password, "ЖИРНАЯ СТРОКА"));
                    Ok(service.PrintFontString(Password, 2, "СТРОКА ШРИФТОМ"));
                    // The document number 7 is printed zero-padded to four digits as "#0007".
                    Ok(service.PrintDocumentHeader(Password, "СПРАВКА", 7));
                    Ok(service.FeedDocument(Password, 3));
                    Ok(service.CutDocument(Password, false));
                });
                // The FILE printer writes feeds and cuts as text lines, so they can be checked as
                // strings.
                foreach (var text in new[] { "ОБЫЧНАЯ СТРОКА", "СТРОКА ШРИФТОМ", "#0007", "ПРОМОТКА СТРОК: 3", "ОТРЕЗКА: ЧАСТИЧНАЯ" })
                    Assert.Contains(text, printed);
                Assert.Matches(@"ЖИРНАЯ СТРОКА +\[BOLD\]", printed);
            }
        }

        [Fact]
        public void C6_XAndZReportsAreTakenFromTheOfdAndPrinted()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                var kkm = fixture.Ofd.Kkms[0];
                Ok(service.MakeServiceIncome(Password, 100m));
                string printed = Printed(() =>
                {
                    Ok(service.PrintXReport(Password));
                    Ok(service.PrintZReport(Password));
                });
                // The X report is counted at the OFD, and the Z report closes one shift there, so
                // the service then reports a closed work session.
                Assert.Equal(1, kkm.XReportNumber);
                Assert.Single(kkm.Closed);
                Assert.Contains("X-ОТЧЕТ", printed);
                Assert.Contains("Z-ОТЧЕТ", printed);
                Assert.True(service.ReadState(Password).ResultObject.WorkSessionIsClosed);
            }
        }

        [Fact]
        public void C7_CashInAndOutAreRegisteredAtTheOfd()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                string printed = Printed(() =>
                {
                    Ok(service.MakeServiceIncome(Password, 500m));
                    Ok(service.MakeServiceOutgoing(Password, 120.5m));
                });
                var operations = fixture.Ofd.Kkms[0].Current.Operations;
                Assert.Equal(new[] { "[Внесение]", "[Изъятие]" }, operations.Select(x => x.Type));
                Assert.Equal(new[] { 500m, 120.5m }, operations.Select(x => x.Amount));
                // The money register tracks cash in the drawer: 500 − 120.5 = 379.5.
                Assert.Equal(379.5m, service.ReadMoneyRegister(Password, 241).ResultObject);
                Assert.Contains("=500.00", printed);
                Assert.Contains("ИЗЪЯТИЕ", printed);
            }
        }

        [Fact]
        public void C8_ReceiptsAreOpenedFilledClosedCancelledAndRepeated()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                var cash = new Dictionary<PaymentType, decimal> { { PaymentType.Cash, 100m } };
                string printed = Printed(() =>
                {
                    Ok(service.OpenDocument(Password, DocumentType.SELL));
                    // Sells 2 × 40 = 80 under tax group FIRST.
                    Ok(service.MakeSell(Password, 2m, 40m, 1, First, "Хлеб", null, null, null, null, null));
                    Ok(service.MakeDiscount(Password, 5m, First, "Скидка"));
                    Ok(service.MakeSell(Password, 1m, 10m, 1, First, "Соль", null, null, null, null, null));
                    Ok(service.MakeSurcharge(Password, 1m, First, "Наценка"));
                    var subtotal = service.DocumentSubtotal(Password);
                    Ok(subtotal);
                    // The discount and surcharge are amounts: 80 − 5 + 10 + 1 = 86.
                    Assert.Equal(86m, subtotal.ResultObject);
                    var closed = service.CloseDocument(Password, cash, 0m, First, "", null, null, null, null);
                    Ok(closed);
                    // The closing result is the change: 100 cash − 86 = 14.
                    Assert.Equal(14m, closed.ResultObject);
                });
                Assert.Contains("Хлеб", printed);
                Assert.Contains("=14.00", printed);
                var kkm = fixture.Ofd.Kkms[0];
                // The whole receipt reaches the OFD as one sell operation carrying its total and
                // change.
                var sell = kkm.Current.Operations.Single();
                Assert.Equal("[Продажа]", sell.Type);
                Assert.Equal(86m, sell.Amount);
                Assert.Equal(14m, sell.Change);
                // The first item's tax is 12% included in 80: 80 × 12 / 112 = 8.571, given as
                // 8.57.
                Assert.Equal(Tuple.Create(12m, 8.57m), sell.Items[0].Taxes.Single());

                Assert.Contains("ДУБЛИКАТ", Printed(() => Ok(service.RepeatDocument(Password))));

                Ok(service.OpenDocument(Password, DocumentType.BUY));
                Ok(service.MakeBuy(Password, 1m, 10m, 1, First, "Тара", null, null, null, null, null));
                Ok(service.CancelDocument(Password));
                // A cancelled receipt is not sent to the OFD: only the sell is still recorded.
                Assert.Single(kkm.Current.Operations);

                Ok(service.OpenDocument(Password, DocumentType.SELLRETURN));
                Ok(service.MakeSellReturn(Password, 1m, 38m, 1, First, "Хлеб", null, null, null, null, null));
                Ok(service.CloseDocument(Password, new Dictionary<PaymentType, decimal> { { PaymentType.Mobile, 38m } }, 0m, First, "", null, null, null, null));
                Ok(service.OpenDocument(Password, DocumentType.BUYRETURN));
                Ok(service.MakeBuyReturn(Password, 1m, 10m, 1, new HashSet<TaxGroup>(), "Тара", null, null, null, null, null));
                Ok(service.CloseDocument(Password, new Dictionary<PaymentType, decimal> { { PaymentType.Cash, 10m } }, 10m, First, "", null, null, null, null));
                Assert.Equal(new[] { "[Продажа]", "[Возврат продажи]", "[Возврат покупки]" }, kkm.Current.Operations.Select(x => x.Type));
                // The Mobile payment type reaches the OFD under the key "MobilePayment".
                Assert.Equal(38m, kkm.Current.Operations[1].Payments["MobilePayment"]);
                // 10% off the whole receipt at its close (taxes then given for the receipt only)
                Assert.Equal(9m, kkm.Current.Operations[2].Amount);
            }
        }

        [Fact]
        public void C9_LoadedGraphicLinesArePrinted()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                // line 3: the first 8 dots black, then every other dot
                var line = Enumerable.Range(0, 320).Select(x => x < 8 || x % 2 == 0).ToArray();
                string printed = Printed(() =>
                {
                    for (ushort number = 1; number <= 4; number++)
                        Ok(service.LoadGraphicData(Password, number, number == 3 ? line : new bool[320]));
                    Ok(service.PrintGraphicData(Password, 1, 4));
                });
                Assert.Contains("ГРАФИКА", printed);
                // the graphic memory (width 100 bytes a line after one byte of width) holds line 3 from its first byte
                var stored = File.ReadAllBytes(Path.Combine("Data", "GraphicStorage.bin")).Skip(1 + 2 * 100).Take(40).ToArray();
                // The first 8 dots are black, so the whole first byte is set.
                Assert.Equal(0xFF, stored[0]);
                // Every later byte holds 4 black dots from the alternating pattern, so all 40
                // bytes are non-zero.
                Assert.Equal(40, stored.Count(x => x != 0));
            }
        }

        [Fact]
        public void ErrorsOfTheDeviceAndOfTheFacadeAreReturnedAsCodes()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: 10000))
            {
                var service = fixture.Service;
                // the handler's refusal (message path) and the table read's ValidationException carry the same code
                Assert.Equal(Error.ERR_4FH.Code, service.Beep(31).Code);
                var setting = service.GetSetting(31, Setting.KKMNumber);
                Assert.Equal(Error.ERR_4FH.Code, setting.Code);
                Assert.Equal(Error.ERR_4FH.Name, setting.Message);
                Assert.Equal(Error.ERR_4FH.Code, service.ReadMoneyRegister(31, 241).Code);
                // a payment type the table has no row for, a value of a wrong type: exceptions
                Assert.Equal(Error.ERR_FFH.Code, service.GetPaymentTypeParameters(Password, PaymentType.TARE).Code);
                Assert.Equal(Error.ERR_FFH.Code, service.SetSetting(Password, Setting.ClicheEnabled, "yes").Code);
                // no receipt open: the handler's mode check, and no subtotal
                var subtotal = service.DocumentSubtotal(Password);
                Assert.Equal(Error.ERR_73H.Code, subtotal.Code);
                // A failed subtotal still returns a result, with 0 as its value.
                Assert.Equal(0m, subtotal.ResultObject);
            }
            // This fixture skips initialization, so a Beep is refused with ERR_FFH, and the
            // message says the device is not initialized.
            using (var fixture = new ServiceFixture(initialize: false))
            {
                var refused = fixture.Service.Beep(Password);
                Assert.Equal(Error.ERR_FFH.Code, refused.Code);
                Assert.Contains("НЕ инициализированно", refused.Message);
            }
        }
    }
}
