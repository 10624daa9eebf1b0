using System;
using System.IO;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    // Cash in/out, X/Z and section/tax reports, printing commands from the POS: replies, the OFD stand-in's books and
    // what the FILE printer wrote.
    [Collection("FiscalMemory")]
    public class ReportsAndPrintingTests
    {
        /// <summary>
        /// The error byte of an accepted command, kept internal so other test classes can reuse it.
        /// </summary>
        internal const byte OK = 0x00;

        /// <summary>
        /// Lowest byte first, cut to size, so Le(5000, 5) gives 88 13 00 00 00 (0x1388).
        /// </summary>
        internal static byte[] Le(ulong value, int size)
        {
            return Enumerable.Range(0, size).Select(i => (byte)(value >> (8 * i))).ToArray();
        }

        internal static byte[] Cat(params byte[][] parts)
        {
            return parts.SelectMany(x => x).ToArray();
        }

        internal static byte[] Text(string text, int size = 40)
        {
            // Zero-padded or cut to exactly size bytes. Text("Жирная", 20) gives six letters and
            // 14 zero bytes, and a text longer than 40 bytes keeps only its first 40.
            var bytes = Encoding.GetEncoding(1251).GetBytes(text);
            return bytes.Concat(new byte[Math.Max(0, size - bytes.Length)]).Take(size).ToArray();
        }

        internal static ulong Read(byte[] reply, int offset, int length)
        {
            // Inverse of Le over length bytes starting at offset.
            return Enumerable.Range(0, length).Aggregate(0UL, (sum, i) => sum | ((ulong)reply[offset + i] << (8 * i)));
        }

        /// <summary>
        /// xToFile and zToFile send the X and Z reports to ServiceFixture.PrinterOutput even when
        /// another printer takes the receipts. printer, when given, supplies the device drivers.
        /// </summary>
        internal static ServiceFixture Start(bool xToFile = false, bool zToFile = false, DeviceDriversConfiguration printer = null)
        {
            var fixture = new ServiceFixture(allowedTimeout: 10000, printXReportToFile: xToFile, printZReportToFile: zToFile, deviceDrivers: printer);
            return fixture;
        }

        // open shift, open receipt, sell 1 x 100.00 in section 1, close paid 100.00 in cash
        internal static void Receipt(ServiceFixture f, string item = "Хлеб")
        {
            // Receipt expects the shift to be closed, because 0xE0 must succeed, and Close expects
            // an open receipt with a total of 100.00.
            Assert.Equal(OK, f.Send(0xE0)[1]);
            Assert.Equal(OK, f.Send(0x8D, 0)[1]);
            Assert.Equal(OK, f.Send(0x80, Cat(Le(1000, 5), Le(10000, 5), new byte[] { 1, 0, 0, 0, 0 }, Text(item)))[1]);
            Close(f);
        }

        internal static void Close(ServiceFixture f)
        {
            // Pays 100.00 in cash with no other payment, so it closes any receipt of exactly that
            // total.
            Assert.Equal(OK, f.Send(0x85, Cat(Le(10000, 5), Le(0, 5), Le(0, 5), Le(0, 5), Le(0, 2), new byte[4], Text("")))[1]);
        }

        /// <summary>
        /// A refusal is two bytes: the command and the error code, with no operator byte after
        /// them.
        /// </summary>
        private static byte[] Refused(byte code, byte error)
        {
            return new[] { code, error };
        }

        [Fact]
        public void CashInAndOutAreRegisteredAtTheOfdAndPrintServiceBills()
        {
            using (var f = Start())
            {
                Assert.Equal(OK, f.Send(0xE0)[1]);
                // The last two bytes of each reply number the document: the cash in is document 1
                // and the cash out is document 2.
                Assert.Equal(new byte[] { 0x50, OK, 30, 1, 0 }, f.Send(0x50, Le(5000, 5)));
                Assert.Equal(new byte[] { 0x51, OK, 30, 2, 0 }, f.Send(0x51, Le(2000, 5)));

                var kkm = f.Ofd.Kkms[0];
                Assert.Equal(30m, kkm.CashSum);
                Assert.Equal(new[] { "[Внесение]", "[Изъятие]" }, kkm.Current.Operations.Select(x => x.Type));
                Assert.Equal(3000UL, Read(f.Send(0x1A, 241), 3, 6));
                string printed = File.ReadAllText(ServiceFixture.PrinterOutput);
                Assert.Matches(@"(?s)ИТОГ +=50\.00.*ВНЕСЕНИЕ +#1.*ИТОГ +=20\.00.*ИЗЪЯТИЕ +#2", printed);

                // a zero sum, and cash in while a receipt is open
                Assert.Equal(Refused(0x50, Error.ERR_8EH.Code), f.Send(0x50, Le(0, 5)));
                Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                Assert.Equal(Refused(0x51, Error.ERR_73H.Code), f.Send(0x51, Le(100, 5)));
                Assert.Equal(2, kkm.Current.Operations.Count);
            }
        }

        [Fact]
        public void XSectionsAndTaxesReportsComeFromTheOfdAndArePrinted()
        {
            using (var f = Start())
            {
                Assert.Equal(OK, f.Send(0xE0)[1]);
                // no operation in the shift yet
                Assert.Equal(Refused(0x40, Error.ERR_73H.Code), f.Send(0x40));
                Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                // 2 x 50.00 = 100.00 in section 1, so the sections report later shows 100.00.
                Assert.Equal(OK, f.Send(0x80, Cat(Le(2000, 5), Le(5000, 5), new byte[] { 1, 0, 0, 0, 0 }, Text("Соль")))[1]);
                Close(f);
                // reports need the administrator's password
                Assert.Equal(Refused(0x40, Error.ERR_4FH.Code), f.Service.Process(new byte[] { 0x40, 1, 0, 0, 0 }));

                Assert.Equal(new byte[] { 0x40, OK, 30 }, f.Send(0x40));
                Assert.Equal(new byte[] { 0x42, OK, 30 }, f.Send(0x42));
                Assert.Equal(new byte[] { 0x43, OK, 30 }, f.Send(0x43));
                Assert.Equal(3, f.Ofd.Kkms[0].XReportNumber);

                string printed = File.ReadAllText(ServiceFixture.PrinterOutput);
                // The X report prints its own sections and taxes parts before the closing line
                // ОТЧЕТ БЕЗ ГАШЕНИЯ.
                Assert.Matches(@"(?s)X-ОТЧЕТ.*ОТЧЕТ ПО СЕКЦИЯМ.*СЕКЦИЯ '1'.*0001 ПРОДАЖ +100\.00.*ОТЧЕТ ПО НАЛОГАМ.*ОТЧЕТ БЕЗ ГАШЕНИЯ", printed);
                // From that closing line on come the separate sections and taxes reports, carrying
                // shift 1, the 100.00 of sales and tax A at 12.00%.
                Assert.Matches(@"(?s)ОТЧЕТ ПО СЕКЦИЯМ\s.*СМЕНА №1.*ПРОДАЖ +100\.00.*ОТЧЕТ ПО НАЛОГАМ\s.*НАЛОГ А +12\.00%", printed.Substring(printed.IndexOf("ОТЧЕТ БЕЗ ГАШЕНИЯ")));

                // after the Z report the shift is closed: sections and taxes reports are refused
                Assert.Equal(OK, f.Send(0x41)[1]);
                Assert.Equal(Refused(0x42, Error.ERR_73H.Code), f.Send(0x42));
                Assert.Equal(Refused(0x43, Error.ERR_73H.Code), f.Send(0x43));
            }
        }

        [Fact]
        public void ZReportClosesTheShiftAtTheOfdResetsTheRegistersWithdrawsTheCashAndIsPrinted()
        {
            using (var f = Start())
            {
                Receipt(f);
                Assert.Equal(OK, f.Send(0x50, Le(5000, 5))[1]);
                // The 50.00 cash in is left out of register 193, which counts only the sale's
                // 100.00 in cash.
                Assert.Equal(10000UL, Read(f.Send(0x1A, 193), 3, 6));
                // table 1 "settings", row 1, field 2: the cash in the till is withdrawn when the shift is closed
                Assert.Equal(OK, f.Send(0x1E, 1, 1, 0, 2, 1)[1]);

                Assert.Equal(new byte[] { 0x41, OK, 30 }, f.Send(0x41));

                var kkm = f.Ofd.Kkms[0];
                // After the Z report there is no current shift, one shift is closed and the Z
                // report number is 1.
                Assert.Null(kkm.Current);
                Assert.Equal(1, kkm.ZReportNumber);
                Assert.Single(kkm.Closed);
                // Register 193 is reset, and because of the table setting above the till's 150.00
                // (100.00 of sales plus 50.00 cash in) is withdrawn. Both register 241 and the OFD
                // cash read zero.
                Assert.Equal(0UL, Read(f.Send(0x1A, 193), 3, 6));
                Assert.Equal(0m, kkm.CashSum);
                Assert.Equal(0UL, Read(f.Send(0x1A, 241), 3, 6));
                // The mode is 4 again, as at start.
                Assert.Equal(4, f.Send(0x10)[5]);
                Assert.Matches(@"(?s)Z-ОТЧЕТ.*СМЕНА №1.*ОТЧЕТ С ГАШЕНИЕМ.*НАЛИЧНЫХ В КАССЕ +150\.00", File.ReadAllText(ServiceFixture.PrinterOutput));

                // the shift is closed already
                Assert.Equal(Refused(0x41, Error.ERR_73H.Code), f.Send(0x41));
            }
        }

        [Fact]
        public void XAndZReportsGoToTheFileWhenConfiguredReceiptsToThePrinter()
        {
            const string Device = "Data/receipt.prn";
            // The POS driver's logical device Receipt is pointed at a file through this variable.
            // The finally block clears it so that later tests in the collection start without it.
            Environment.SetEnvironmentVariable("POS_PRINTER_Receipt", Device);
            try
            {
                var pos = new DeviceDriversConfiguration
                {
                    Printer = PrinterDriverType.POS,
                    PrinterSettings = new System.Collections.Generic.Dictionary<string, string> { { "LogicDeviceName", "Receipt" } }
                };
                using (var f = Start(true, true, pos))
                {
                    Receipt(f);
                    Assert.Equal(OK, f.Send(0x40)[1]);
                    Assert.Equal(OK, f.Send(0x41)[1]);

                    // Receipts go to receipt.prn, and no report text appears there. The X and Z
                    // reports go to the file output, and no receipt text appears there.
                    Assert.Contains("Хлеб", File.ReadAllText(Device));
                    Assert.DoesNotContain("ОТЧЕТ", File.ReadAllText(Device));
                    Assert.Matches(@"(?s)X-ОТЧЕТ.*Z-ОТЧЕТ", File.ReadAllText(ServiceFixture.PrinterOutput));
                    Assert.DoesNotContain("Хлеб", File.ReadAllText(ServiceFixture.PrinterOutput));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("POS_PRINTER_Receipt", null);
            }
        }
    
        [Fact]
        public void StringsHeaderAndGraphicsArePrintedAndBufferedIntoAnOpenReceipt()
        {
            using (var f = Start())
            {
                // flags bit 1: receipt tape; a string for the control tape alone is not printed
                Assert.Equal(new byte[] { 0x17, OK, 30 }, f.Send(0x17, Cat(new byte[] { 2 }, Text("Строка"))));
                Assert.Equal(new byte[] { 0x17, OK, 30 }, f.Send(0x17, Cat(new byte[] { 1 }, Text("Контрольная"))));
                // 0x12 takes a 20-byte text and prints it in bold.
                Assert.Equal(new byte[] { 0x12, OK, 30 }, f.Send(0x12, Cat(new byte[] { 2 }, Text("Жирная", 20))));
                // 0x2F takes the flags, then the font number 2, then the text.
                Assert.Equal(new byte[] { 0x2F, OK, 30 }, f.Send(0x2F, Cat(new byte[] { 2, 2 }, Text("Шрифт 2"))));
                // document header: title (30) and document number (2); the reply carries the continuous document number
                Assert.Equal(new byte[] { 0x18, OK, 30, 0, 0 }, f.Send(0x18, Cat(Text("НАКЛАДНАЯ", 30), Le(7, 2))));

                // graphic lines 1 and 2 (40 bytes each) printed by 0xC1 (byte line numbers) and 0xC3 (two-byte ones)
                Assert.Equal(new byte[] { 0xC0, OK, 30 }, f.Send(0xC0, Cat(new byte[] { 1 }, Enumerable.Repeat((byte)0xAA, 40).ToArray())));
                Assert.Equal(new byte[] { 0xC0, OK, 30 }, f.Send(0xC0, Cat(new byte[] { 2 }, Enumerable.Repeat((byte)0x55, 40).ToArray())));
                Assert.Equal(new byte[] { 0xC1, OK, 30 }, f.Send(0xC1, 1, 2));
                Assert.Equal(new byte[] { 0xC3, OK, 30 }, f.Send(0xC3, Cat(Le(1, 2), Le(2, 2))));
                // barcode and graphic line go to printers that have them (the FILE printer has neither)
                Assert.Equal(new byte[] { 0xC2, OK, 30 }, f.Send(0xC2, Le(123456789012, 5)));
                Assert.Equal(new byte[] { 0xC5, OK, 30 }, f.Send(0xC5, Cat(Le(3, 2), Enumerable.Repeat((byte)0xFF, 40).ToArray())));
                // Only the graphics printed by 0xC1 and 0xC3 produced PNG files, two of them,
                // matching the two [ГРАФИКА: lines in the output.
                Assert.Equal(2, Directory.GetFiles("Data/Printer", "*.png").Length);

                string printed = File.ReadAllText(ServiceFixture.PrinterOutput);
                // Each printed string is followed by its font in brackets. The order shows that
                // the three commands printed in the order they were sent.
                Assert.Matches(@"Строка +\[NORMAL\]\r?\nЖирная +\[BOLD\]\r?\nШрифт 2 +\[SHTRIH_2\]", printed);
                Assert.DoesNotContain("Контрольная", printed);
                // The document number 7 is printed four digits wide.
                Assert.Matches(@"НАКЛАДНАЯ +#0007", printed);
                Assert.Equal(2, printed.Split(new[] { "[ГРАФИКА:" }, StringSplitOptions.None).Length - 1);

                // while a receipt is open, strings and graphics go into the bill, before its total
                Assert.Equal(OK, f.Send(0xE0)[1]);
                Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                Assert.Equal(OK, f.Send(0x80, Cat(Le(1000, 5), Le(10000, 5), new byte[] { 1, 0, 0, 0, 0 }, Text("Хлеб")))[1]);
                Assert.Equal(OK, f.Send(0x17, Cat(new byte[] { 2 }, Text("В чеке")))[1]);
                Assert.Equal(OK, f.Send(0xC1, 1, 2)[1]);
                // Nothing is written while the receipt is open. The string and the graphic are
                // held back until the close.
                Assert.Equal(printed, File.ReadAllText(ServiceFixture.PrinterOutput));
                Close(f);
                // The part written at the close has the item, then the buffered string and
                // graphic, then ИТОГ.
                Assert.Matches(@"(?s)Хлеб.*В чеке.*\[ГРАФИКА:.*ИТОГ", File.ReadAllText(ServiceFixture.PrinterOutput).Substring(printed.Length));
            }
        }

        [Fact]
        public void CutFeedFontSettingsAndContinuePrinting()
        {
            using (var f = Start())
            {
                // 0x25 with 1 gives a partial cut and with 0 a full cut. 0x29 with 2 and 3 feeds
                // three lines.
                Assert.Equal(new byte[] { 0x25, OK, 30 }, f.Send(0x25, 1));
                Assert.Equal(new byte[] { 0x25, OK, 30 }, f.Send(0x25, 0));
                Assert.Equal(new byte[] { 0x29, OK, 30 }, f.Send(0x29, 2, 3));
                Assert.Matches(@"(?s)\[ОТРЕЗКА: ЧАСТИЧНАЯ\].*\[ОТРЕЗКА: ПОЛНАЯ\].*\[ПРОМОТКА СТРОК: 3\]", File.ReadAllText(ServiceFixture.PrinterOutput));

                // font 1 of the FILE deviceDrivers: printable width 432 dots, character 12 x 25 dots, 7 fonts
                Assert.Equal(new byte[] { 0x26, OK, 0xB0, 0x01, 12, 25, 7 }, f.Send(0x26, 1));
                // nothing waits to be continued (no paper-out submode)
                Assert.Equal(Refused(0xB0, Error.ERR_72H.Code), f.Send(0xB0));
            }
        }
}
}
