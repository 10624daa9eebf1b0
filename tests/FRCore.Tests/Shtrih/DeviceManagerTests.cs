using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    // Shtrih commands from the POS, as the host port hands them to the fiscal service.
    [Collection("FiscalMemory")]
    public class DeviceManagerTests
    {
        /// <summary>
        /// The second byte of every reply: zero when the command is accepted, the same value as
        /// Error.ERR_00H.Code.
        /// </summary>
        private const byte OK = 0x00;


        /// <summary>
        /// Text fields travel in Windows-1251. Item and Payments send the text at its own length,
        /// without padding it to a fixed size.
        /// </summary>
        private static readonly Encoding Cp1251 = Encoding.GetEncoding(1251);

        /// <summary>
        /// Lowest byte first, cut to length bytes, so Number(1000, 5) gives E8 03 00 00 00. Bits
        /// above 8 * length are dropped without a warning.
        /// </summary>
        private static byte[] Number(ulong value, int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(value >> (8 * i))).ToArray();
        }

        private static byte[] Join(params byte[][] parts)
        {
            return parts.SelectMany(x => x).ToArray();
        }

        private static ulong Read(byte[] reply, int offset, int length)
        {
            // Inverse of Number over a slice of a reply. For example, 24 77 00 00 00 at bytes 3..7
            // reads as 0x7724 = 30500.
            return Enumerable.Range(0, length).Aggregate(0UL, (sum, i) => sum | ((ulong)reply[offset + i] << (8 * i)));
        }

        /// <summary>
        /// previous links the new fixture to an earlier one, and the tests expect that one's tables
        /// and persisted frames to be found again. creator and parseTextBlock are passed on for the
        /// schemes and text blocks that need them.
        /// </summary>
        private static ServiceFixture Start(string scheme = "DEFAULT", ServiceFixture previous = null, TicketRequestCreatorType creator = null,
            bool parseTextBlock = false)
        {
            var fixture = new ServiceFixture(scheme, allowedTimeout: 10000, previous: previous, ticketRequestCreator: creator, parseTextBlock: parseTextBlock);
            return fixture;
        }

        // quantity (thousandths), price (hundredths), section 1, no taxes, text
        private static byte[] Item(ulong quantity, ulong price, string text = "")
        {
            // Item(2000, 15000) sells 2.000 units at 150.00, which makes 300.00 in section 1.
            return Join(Number(quantity, 5), Number(price, 5), new byte[] { 1, 0, 0, 0, 0 }, Cp1251.GetBytes(text));
        }

        // four payment sums (cash, card, ...), no percent modifier, no taxes, text
        private static byte[] Payments(ulong cash, ulong card = 0, string text = "")
        {
            // The two-byte field after the four sums is the percent modifier and stays zero.
            // Payments(50000) pays 500.00 in cash.
            return Join(Number(cash, 5), Number(card, 5), Number(0, 5), Number(0, 5), Number(0, 2), new byte[4], Cp1251.GetBytes(text));
        }

        /// <summary>
        /// Byte 5 of the 0x10 reply is the mode these tests compare: 4 after start and after a
        /// cancel, 8 while a receipt is open, 2 once a receipt has closed.
        /// </summary>
        private static byte Mode(ServiceFixture fixture)
        {
            return fixture.Send(0x10)[5];
        }

        [Fact]
        public void StateRequestRepliesWithTheUserAndRefusesAWrongPassword()
        {
            using (var fixture = new ServiceFixture())
            {
                // The state reply starts with the command, the error byte and the operator number
                // 30.
                byte[] reply = fixture.Send(0x11);
                Assert.Equal(0x11, reply[0]);
                Assert.Equal(Error.ERR_00H.Code, reply[1]);
                Assert.Equal(30, reply[2]);

                // Process takes the frame exactly as given, here with password 31, and the command
                // is refused with ERR_4FH.
                byte[] refused = fixture.Service.Process(new byte[] { 0x11, 31, 0, 0, 0 });
                Assert.Equal(new byte[] { 0x11, Error.ERR_4FH.Code }, refused);
            }
        }

        [Fact]
        public void DeviceInfoBeepMoneyBoxAndExchangeSettings()
        {
            // the host port's listener (not started here) gives the exchange settings
            using (new DeviceEmulator(new DeviceEmulatorConfiguration(null, null, "host", 19200, 150)))
            using (var fixture = Start())
            {
                Assert.Equal(new byte[] { 0x10, OK, 30 }, fixture.Send(0x10).Take(3));
                // With no shift opened and no receipt, the device starts in mode 4.
                Assert.Equal(4, Mode(fixture));

                // The 0xFC reply carries the model name from byte 8 to its end.
                byte[] type = fixture.Service.Process(new byte[] { 0xFC });
                Assert.Equal("ШТРИХ-М-ФР-KZ", Cp1251.GetString(type, 8, type.Length - 8));
                // The 0xFE reply holds text from byte 2 on, and its first 20 bytes begin with the
                // system name.
                Assert.StartsWith("Компьютерная система", Cp1251.GetString(fixture.Send(0xFE), 2, 20));

                // Port 0 answers with the exchange settings of the emulator above: 3, then the
                // timeout 150 exactly as configured. Port 1 is refused with ERR_36H.
                Assert.Equal(new byte[] { 0x15, OK, 3, 150 }, fixture.Send(0x15, 0));
                Assert.Equal(new byte[] { 0x15, Error.ERR_36H.Code }, fixture.Send(0x15, 1));

                // The beep (0x13) and money-box (0x28) commands reply with the operator alone.
                Assert.Equal(new byte[] { 0x13, OK, 30 }, fixture.Send(0x13));
                Assert.Equal(new byte[] { 0x28, OK, 30 }, fixture.Send(0x28, 0));
            }
        }

        [Fact]
        public void DateAndTimeAreSetAndConfirmed()
        {
            using (var fixture = Start())
            {
                // Confirming a date with 0x23 before 0x22 has set one is refused. After the set
                // the mode is 6 until the same date is confirmed, and then it is 4 again.
                Assert.Equal(new byte[] { 0x23, Error.ERR_73H.Code }, fixture.Send(0x23, 18, 12, 26));
                Assert.Equal(new byte[] { 0x22, OK }, fixture.Send(0x22, 18, 12, 26));
                Assert.Equal(6, Mode(fixture));
                Assert.Equal(new byte[] { 0x23, OK }, fixture.Send(0x23, 18, 12, 26));
                Assert.Equal(4, Mode(fixture));
                // The time 13:30:00 is set by 0x21 alone and needs no confirming step.
                Assert.Equal(new byte[] { 0x21, OK }, fixture.Send(0x21, 13, 30, 0));
            }
        }

        [Fact]
        public void TablesAreDescribedWrittenAndKeptForTheNextStart()
        {
            var first = Start();
            byte[] table = first.Send(0x2D, 5);
            Assert.Equal(OK, table[1]);
            Assert.Equal(new byte[] { 4, 0, 1 }, table.Skip(table.Length - 3));
            byte[] field = first.Send(0x2E, 1, 1);
            Assert.Equal(OK, field[1]);

            // The data is table 5, then row 2 as two bytes, then field 1, then the text КАРТА.
            Assert.Equal(new byte[] { 0x1E, OK }, first.Send(0x1E, Join(new byte[] { 5, 2, 0, 1 }, Cp1251.GetBytes("КАРТА"))));
            // The same write under password 1 is refused with ERR_4FH, so only the password Send
            // uses may write tables.
            Assert.Equal(new byte[] { 0x1E, Error.ERR_4FH.Code }, first.Service.Process(new byte[] { 0x1E, 1, 0, 0, 0, 5, 2, 0, 1, 0x41 }));

            using (var next = Start(previous: first))
            {
                // The next start reads back what the first one wrote: five characters from byte 2
                // of the reply.
                byte[] value = next.Send(0x1F, 5, 2, 0, 1);
                Assert.Equal("КАРТА", Cp1251.GetString(value, 2, 5));
            }
        }

        [Fact]
        public void ShiftAndNonFiscalDocumentOpen()
        {
            using (var fixture = Start())
            {
                Assert.Equal(new byte[] { 0xE0, OK, 30 }, fixture.Send(0xE0));
                Assert.Equal(new byte[] { 0xE2, OK, 30 }, fixture.Send(0xE2));
            }
        }

        [Fact]
        public void ReceiptIsRegisteredPrintedAndReturnsTheChange()
        {
            using (var fixture = Start(parseTextBlock: true))
            {
                // 0x8D with type 0 opens a sale receipt, and the mode stays 8 until the close.
                Assert.Equal(new byte[] { 0x8D, OK, 30 }, fixture.Send(0x8D, 0));
                Assert.Equal(8, Mode(fixture));
                // text block: [excise stamp|physical label|product id|barcode|unit code]name
                Assert.Equal(new byte[] { 0x80, OK, 30 }, fixture.Send(0x80, Item(2000, 15000, "[|||4870000000001|796]Хлеб")));
                // A discount of 10.00 by 0x86. Then a sale of 1 x 10.00 and a surcharge of 5.00 by
                // 0x87.
                Assert.Equal(new byte[] { 0x86, OK, 30 }, fixture.Send(0x86, Join(Number(1000, 5), new byte[4], Cp1251.GetBytes("скидка"))));
                Assert.Equal(new byte[] { 0x80, OK, 30 }, fixture.Send(0x80, Item(1000, 1000, "Соль")));
                Assert.Equal(new byte[] { 0x87, OK, 30 }, fixture.Send(0x87, Join(Number(500, 5), new byte[4])));
                // The subtotal from 0x89 is 300.00 - 10.00 + 10.00 + 5.00 = 305.00, read as 30500
                // from bytes 3..7.
                Assert.Equal(30500UL, Read(fixture.Send(0x89), 3, 5));

                // text block: [e-mail|phone|BIN|tag]
                byte[] closed = fixture.Send(0x85, Payments(50000, 0, "[buyer@example.kz|||T-1]"));
                Assert.Equal(new byte[] { 0x85, OK, 30 }, closed.Take(3));
                // 500.00 in cash against 305.00 leaves change of 195.00, which the close returns
                // in five bytes from byte 3. The mode then drops to 2.
                Assert.Equal(19500UL, Read(closed, 3, 5));
                Assert.Equal(2, Mode(fixture));

                var bill = fixture.Ofd.Kkms[0].Documents.Values.Single();
                Assert.Equal(305m, bill.Amount);
                Assert.Equal("T-1", bill.Tag);
                Assert.Equal(305m, fixture.Ofd.Kkms[0].CashSum);
                string printed = File.ReadAllText(ServiceFixture.PrinterOutput);
                Assert.Contains("Хлеб", printed);
                // The printer shows the quantity, the unit and the price, but not the barcode from
                // the sale's text block.
                Assert.Contains("2.000 Штука X 150.00", printed);
                Assert.DoesNotContain("4870000000001", printed);
                Assert.Matches(@"СДАЧА\s+=195\.00", printed);
                Assert.Contains("[ГРАФИКА:", printed);

                // registers: cash payments of sales in the shift (193), cash in the till (241), documents (152)
                Assert.Equal(30500UL, Read(fixture.Send(0x1A, 193), 3, 6));
                // Money registers are read as six bytes. The document counter register 152 is read
                // as two.
                Assert.Equal(30500UL, Read(fixture.Send(0x1A, 241), 3, 6));
                Assert.Equal(1UL, Read(fixture.Send(0x1B, 152), 3, 2));

                // a return of sale opened by its item
                Assert.Equal(new byte[] { 0x82, OK, 30 }, fixture.Send(0x82, Item(1000, 1000, "Соль")));
                Assert.Equal(OK, fixture.Send(0x85, Payments(1000))[1]);
                Assert.Equal("Сторно прихода", fixture.Ofd.Kkms[0].Documents["2"].OperationType);
                Assert.Equal(295m, fixture.Ofd.Kkms[0].CashSum);
            }
        }

        [Fact]
        public void CancelledReceiptIsNotRegistered()
        {
            using (var fixture = Start())
            {
                fixture.Send(0x8D, 0);
                fixture.Send(0x80, Item(1000, 1000));
                Assert.Equal(new byte[] { 0x88, OK, 30 }, fixture.Send(0x88));
                Assert.Equal(4, Mode(fixture));
                Assert.Empty(fixture.Ofd.Kkms[0].Documents);
                // A second cancel, with no receipt left open, is refused with ERR_73H.
                Assert.Equal(new byte[] { 0x88, Error.ERR_73H.Code }, fixture.Send(0x88));
                // the shift was not opened: a new receipt is taken
                Assert.Equal(new byte[] { 0x80, OK, 30 }, fixture.Send(0x80, Item(1000, 1000)));
            }
        }

        [Fact]
        public void LastDocumentIsRepeatedAndADocumentCopiedByNumber()
        {
            using (var fixture = Start())
            {
                // Repeating the last document is refused while none has been closed.
                Assert.Equal(new byte[] { 0x8C, Error.ERR_73H.Code }, fixture.Send(0x8C));
                // 0x80 with no 0x8D before it opens the receipt by its first sale.
                fixture.Send(0x80, Item(1000, 1000, "Соль"));
                fixture.Send(0x85, Payments(1000));

                Assert.Equal(new byte[] { 0x8C, OK }, fixture.Send(0x8C));
                // Document 1 is printed again by its number, the same document that 0x8C repeated.
                DocumentCopyPrinter.Print("1");
                string printed = File.ReadAllText(ServiceFixture.PrinterOutput);
                // Соль appears three times: the receipt itself, the 0x8C repeat and the copy by
                // number.
                Assert.Equal(3, printed.Split(new[] { "Соль" }, StringSplitOptions.None).Length - 1);
                // each copy is framed by two banners
                Assert.Equal(4, printed.Split(new[] { "[ДУБЛИКАТ]" }, StringSplitOptions.None).Length - 1);
            }
        }

        [Fact]
        public void FiscalMemorySumsAfterTheShiftIsClosed()
        {
            using (var fixture = Start())
            {
                // A 100.00 sale, sent as 10000 hundredths and paid in cash.
                fixture.Send(0x80, Item(1000, 10000));
                fixture.Send(0x85, Payments(10000));
                // Fiscal memory sums are refused while the shift is open. They are given once 0x41
                // has closed it.
                Assert.Equal(new byte[] { 0x62, Error.ERR_73H.Code }, fixture.Send(0x62, 0));
                fixture.Send(0x41);

                byte[] sums = fixture.Send(0x62, 0);
                Assert.Equal(new byte[] { 0x62, OK, 30 }, sums.Take(3));
                // Bytes 3..10 hold 10000, the receipt's 100.00, and the six bytes from byte 11
                // read zero.
                Assert.Equal(10000UL, Read(sums, 3, 8));
                Assert.Equal(0UL, Read(sums, 11, 6));
            }
        }

        [Fact]
        public void ShiftOpenedAndClosedReachTheStateHandler()
        {
            var states = new List<string>();
            // The handler records the work session of each event that has one. Other events add
            // null, which the final assertion filters out.
            using (var fixture = new ServiceFixture(allowedTimeout: 10000, stateChanged: e => states.Add((e as IHasWorkSessionState)?.WorkSession.ToString())))
            {
                // A cash in of 100.00 with no 0xE0 before it still produces the open event for
                // shift 1, and 0x41 then closes that shift.
                fixture.Send(0x50, Number(10000, 5));
                fixture.Send(0x41);
            }
            Assert.Equal(new[] { "№1 открыта", "№1 закрыта" }, states.Where(x => x != null));
        }

        [Fact]
        public void AdkResetsTheSummaryAndTakesTheDecimalPoint()
        {
            using (var fixture = Start("ADK", creator: TicketRequestCreatorType.PRIMARY))
            {
                // Before 0x27, command 0x20 is refused with ERR_73H. After 0x27 the mode is 7 and
                // 0x20 with 2 is accepted.
                Assert.Equal(new byte[] { 0x20, Error.ERR_73H.Code }, fixture.Send(0x20, 2));
                Assert.Equal(OK, fixture.Send(0x27)[1]);
                Assert.Equal(7, Mode(fixture));
                Assert.Equal(OK, fixture.Send(0x20, 2)[1]);
            }
        }

        [Fact]
        public void ReceiptInterruptedByACrashIsCompletedOnTheNextStart()
        {
            var first = Start();
            first.Send(0x80, Item(1000, 10000, "Хлеб"));
            // The close is built as a whole frame with password 30, persisted, and then processed,
            // so the next start finds a frame the first run already carried out.
            byte[] close = Join(new byte[] { 0x85, 30, 0, 0, 0 }, Payments(10000));
            first.Service.Persist(close);
            Assert.Equal(OK, first.Service.Process(close)[1]);

            using (var next = Start(previous: first))
            {
                Assert.Single(next.Ofd.Kkms[0].Documents);
                Assert.Equal(2, File.ReadAllText(ServiceFixture.PrinterOutput).Split(new[] { "Хлеб" }, StringSplitOptions.None).Length - 1);
                Assert.Equal(new byte[] { 0x10, OK, 30 }, next.Send(0x10).Take(3));
                Assert.Equal(2, Mode(next));
                Assert.Equal(10000UL, Read(next.Send(0x1A, 241), 3, 6));
            }
        }

        [Fact]
        public void ReceiptRulesRefuseWrongSequencesAndPayments()
        {
            using (var fixture = Start())
            {
                // These are refused in order: a payment with no receipt, a sale under password 99,
                // a payment before any item, a table write while a receipt is open, and a
                // surcharge after a discount.
                Assert.Equal(new byte[] { 0x85, Error.ERR_73H.Code }, fixture.Send(0x85, Payments(100)));
                Assert.Equal(new byte[] { 0x80, Error.ERR_4FH.Code }, fixture.Service.Process(Join(new byte[] { 0x80, 99, 0, 0, 0 }, Item(1000, 100))));

                fixture.Send(0x8D, 0);
                Assert.Equal(new byte[] { 0x85, Error.ERR_73H.Code }, fixture.Send(0x85, Payments(100)));
                fixture.Send(0x80, Item(1000, 10000));
                Assert.Equal(new byte[] { 0x1E, Error.ERR_73H.Code }, fixture.Send(0x1E, 5, 2, 0, 1, 0x41));
                fixture.Send(0x86, Join(Number(100, 5), new byte[4]));
                Assert.Equal(new byte[] { 0x87, Error.ERR_73H.Code }, fixture.Send(0x87, Join(Number(100, 5), new byte[4])));

                // The total is 100.00 - 1.00 = 99.00. Cash of 50.00 falls short (ERR_45H) and card
                // of 200.00 exceeds the total (ERR_4DH), while card of exactly 99.00 closes the
                // receipt.
                Assert.Equal(new byte[] { 0x85, Error.ERR_45H.Code }, fixture.Send(0x85, Payments(5000)));
                Assert.Equal(new byte[] { 0x85, Error.ERR_4DH.Code }, fixture.Send(0x85, Payments(0, 20000)));
                Assert.Equal(OK, fixture.Send(0x85, Payments(0, 9900))[1]);
                // The receipt has already opened the shift, so 0xE0 is refused.
                Assert.Equal(new byte[] { 0xE0, Error.ERR_73H.Code }, fixture.Send(0xE0));
            }
        }
    }
}
