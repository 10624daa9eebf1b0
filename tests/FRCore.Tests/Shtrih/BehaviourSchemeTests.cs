using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using Xunit;
using static FRCore.Tests.Shtrih.ReportsAndPrintingTests;

namespace FRCore.Tests.Shtrih
{
    // A receipt under each POS-specific behaviour scheme (BehaviourConfiguration.Scheme, its settings string in
    // BehaviourConfiguration.Settings): the scheme's subroutine builds the receipt the OFD stand-in registers.
    [Collection("FiscalMemory")]
    public class BehaviourSchemeTests
    {
        private static ServiceFixture Start(string scheme, string settings, TicketRequestCreatorType creator = null, bool parseTextBlock = false)
        {
            var fixture = new ServiceFixture(scheme, allowedTimeout: 10000, ticketRequestCreator: creator, parseTextBlock: parseTextBlock, schemeSettings: settings);
            // QUANERIA answers the shift opening with the operator alone, the others with the error byte before it
            Assert.Equal(30, fixture.Send(0xE0).Last());
            return fixture;
        }

        // quantity (thousandths), price (hundredths), section 1, no taxes, text
        private static byte[] Sale(ulong quantity, ulong price, string text)
        {
            return Cat(Le(quantity, 5), Le(price, 5), new byte[] { 1, 0, 0, 0, 0 }, Text(text));
        }

        // cash, three other payment types, no percent modifier, no taxes, no text
        private static byte[] Payment(ulong cash)
        {
            return Cat(Le(cash, 5), Le(0, 5), Le(0, 5), Le(0, 5), Le(0, 2), new byte[4], Text(""));
        }

        private const string Begin = "RegEx.ItemsBegin=[^--- ТОВАРЫ];RegEx.ItemsEnd=[^--- ИТОГ];";
        private const string QuantityPriceSum = @"(?<quantity>\d+) x (?<price>\d+\.\d+) = (?<sum>\d+\.\d+)";

        // The POS prints the receipt's lines between open (0x8D) and its one sale of the total (0x80); the scheme takes
        // the item (name, quantity 2, price 50.00) from the printed lines by the settings' patterns.
        [Theory]
        [InlineData("AURIKA", Begin + @"RegEx.Item.QuantityPrice=[(?<quantity>\d+) x (?<price>\d+\.\d+)];RegEx.Item.SectionCodeSum=[^Секция (?<section>\d+) = (?<sum>\d+\.\d+)]",
            "Магазин|--- ТОВАРЫ ---|Хлеб белый|2 x 50.00|Секция 1 = 100.00|--- ИТОГ ---|Спасибо")]
        [InlineData("BELNETOR", Begin + "RegEx.Item.QuantityPriceSum=[" + QuantityPriceSum + "]", "Магазин|--- ТОВАРЫ ---|Хлеб белый|2 x 50.00 = 100.00|--- ИТОГ ---|Спасибо")]
        [InlineData("PRIVOTO", Begin + "RegEx.Item.QuantityPriceSum=[" + QuantityPriceSum + "]", "Магазин|--- ТОВАРЫ ---|Хлеб белый|2 x 50.00 = 100.00|--- ИТОГ ---|Спасибо")]
        [InlineData("FRONTOL_v4", Begin + "RegEx.Item.QuantityPriceSum=[" + QuantityPriceSum + "]", "Магазин|--- ТОВАРЫ ---|Хлеб белый|2 x 50.00 = 100.00|--- ИТОГ ---|Спасибо")]
        [InlineData("MPOS2", "RegEx.Item.PriceQuantitySum=[" + QuantityPriceSum + "]", "Хлеб белый|2 x 50.00 = 100.00|Спасибо")]
        [InlineData("QUANERIA", "", "Хлеб белый|50,00 Х 2,000")]
        public void PrintedReceiptIsParsedIntoItsItem(string scheme, string settings, string lines)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // a locale whose decimal separator is a dot: QUANERIA still reads "50,00 Х 2,000" with a decimal comma
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                using (var f = Start(scheme, settings))
                {
                    Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                    foreach (var line in lines.Split('|'))
                        Assert.Equal(new byte[] { 0x17, OK, 30 }, f.Send(0x17, Cat(new byte[] { 2 }, Text(line))));
                    Assert.Equal(new byte[] { 0x80, OK, 30 }, f.Send(0x80, Sale(1000, 10000, "Товар")));
                    Assert.Equal(new byte[] { 0x85, OK, 30, 0, 0, 0, 0, 0 }, f.Send(0x85, Payment(10000)));

                    var item = f.Ofd.Kkms[0].Current.Operations.Single().Items.Single();
                    Assert.Equal("Хлеб белый", item.Name.Trim());
                    Assert.Equal(2m, item.Quantity);
                    Assert.Equal(100m, item.Sum);
                    Assert.Contains("Хлеб белый", File.ReadAllText(ServiceFixture.PrinterOutput));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Printed items that do not add up to the receipt's total refuse its close; the receipt can then be cancelled.
        [Fact]
        public void PrintedItemsThatDoNotAddUpToTheTotalRefuseTheClose()
        {
            using (var f = Start("MPOS2", "RegEx.Item.PriceQuantitySum=[" + QuantityPriceSum + "]"))
            {
                Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                Assert.Equal(OK, f.Send(0x17, Cat(new byte[] { 2 }, Text("2 x 40.00 = 80.00")))[1]);
                Assert.Equal(OK, f.Send(0x80, Sale(1000, 10000, "Товар"))[1]);
                Assert.Equal(new byte[] { 0x85, Error.ERR_FFH.Code }, f.Send(0x85, Payment(10000)));
                Assert.Equal(new byte[] { 0x88, OK, 30 }, f.Send(0x88));
                Assert.Equal(0, f.Ofd.Kkms[0].DocumentNumber);
            }
        }

        // The POS sends the items and a discount as commands; the schemes that need the primary request creator take the
        // discounts of the receipt together into one at the close. ADK takes the item's excise stamp from a line printed
        // before the sale (into the sale's text block, read when text blocks are parsed).
        [Theory]
        [InlineData("ADK", "0123456789AB")]
        [InlineData("MARASH", null)]
        public void ReceiptFromCommandsTakesItsDiscountsAtTheClose(string scheme, string exciseStamp)
        {
            using (var f = Start(scheme, @"RegEx.Item.ExciseStamp=[^АМ: (?<exciseStamp>\S+)$]", TicketRequestCreatorType.PRIMARY, true))
            {
                Assert.Equal(OK, f.Send(0x8D, 0)[1]);
                Assert.Equal(OK, f.Send(0x17, Cat(new byte[] { 2 }, Text("АМ: 0123456789AB")))[1]);
                Assert.Equal(OK, f.Send(0x80, Sale(2000, 5000, "Хлеб белый"))[1]);
                Assert.Equal(OK, f.Send(0x86, Cat(Le(600, 5), new byte[4], Text("скидка")))[1]);
                Assert.Equal(OK, f.Send(0x86, Cat(Le(400, 5), new byte[4], Text("скидка")))[1]);
                Assert.Equal(new byte[] { 0x85, OK, 30, 0, 0, 0, 0, 0 }, f.Send(0x85, Payment(9000)));

                var operation = f.Ofd.Kkms[0].Current.Operations.Single();
                Assert.Equal(90m, operation.Amount);
                Assert.Equal("Хлеб белый", operation.Items.Single().Name);
                Assert.Equal(exciseStamp, operation.Items.Single().ExciseStamp);
                Assert.Equal(Tuple.Create("[Скидка]", 10m), operation.Modifiers.Single());
            }
        }

        // HELIOS opens the receipt by its first sale (an open command is refused) and takes the quantity and price of
        // the sale from the line the POS prints after it; a sale of a cancelled receipt stays out of the next one.
        [Fact]
        public void HeliosTakesQuantityAndPriceFromThePrintedLine()
        {
            using (var f = Start("HELIOS", @"RegEx.QuantityPrice=[^(?<quantity>\d+) x (?<price>\d+\.\d+)$]"))
            {
                Assert.Equal(new byte[] { 0x8D, Error.ERR_37H.Code }, f.Send(0x8D, 0));
                Assert.Equal(OK, f.Send(0x80, Sale(1000, 3000, "Молоко"))[1]);
                Assert.Equal(OK, f.Send(0x88)[1]);
                Assert.Equal(OK, f.Send(0x80, Sale(1000, 10000, "Хлеб белый"))[1]);
                Assert.Equal(OK, f.Send(0x17, Cat(new byte[] { 2 }, Text("2 x 50.00")))[1]);
                Assert.Equal(OK, f.Send(0x85, Payment(10000))[1]);

                var item = f.Ofd.Kkms[0].Current.Operations.Single().Items.Single();
                Assert.Equal(2m, item.Quantity);
                Assert.Equal(100m, item.Sum);
            }
        }

        // Under QUANERIA a document header of the sections report hides the printing after it (answered as done), and
        // the registers read as zero.
        [Fact]
        public void QuaneriaHidesThePrintingOfASectionsReportHeaderAndReadsZeroRegisters()
        {
            using (var f = Start("QUANERIA", ""))
            {
                Assert.Equal(OK, f.Send(0x50, Le(5000, 5))[1]);
                Assert.Equal(new byte[] { 0x1A, OK, 30, 0, 0, 0, 0, 0, 0 }, f.Send(0x1A, 241));
                Assert.Equal(new byte[] { 0x1B, OK, 30, 0, 0 }, f.Send(0x1B, 152));
                Assert.Equal(new byte[] { 0x18, OK, 30, 1, 0 }, f.Send(0x18, Cat(Text("ОТЧЕТ ПО СЕКЦИЯМ", 30), Le(1, 2))));
                Assert.Equal(new byte[] { 0x17, OK }, f.Send(0x17, Cat(new byte[] { 2 }, Text("Скрытая строка"))));
                Assert.DoesNotContain("Скрытая строка", File.Exists(ServiceFixture.PrinterOutput) ? File.ReadAllText(ServiceFixture.PrinterOutput) : "");
            }
        }
    }
}
