using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using DeviceDrivers.Tests.Devices;
using FRCore.Tests.Shtrih;
using Xunit;

namespace FRCore.Tests.Printers
{
    /// <summary>
    /// The program set to a serial printer (its PrinterDriverType, money box DEFAULT) with the model's simulator on the
    /// device port: the POS opens a shift, sells on a receipt, takes an X report, opens the drawer and asks for the state;
    /// the simulator's paper shows what was printed, and paper out on the simulator reaches the POS in the state flags.
    /// </summary>
    [Collection("FiscalMemory")]
    public class PrinterThroughServiceTests
    {
        static byte[] Number(ulong value, int length)
        {
            return BitConverter.GetBytes(value).Take(length).ToArray();
        }

        static byte[] Text(string text)
        {
            var bytes = Encoding.GetEncoding(1251).GetBytes(text);
            return bytes.Concat(new byte[40 - bytes.Length]).ToArray();
        }

        static void Ok(byte[] reply)
        {
            Assert.True(reply.Length > 1 && reply[1] == Error.ERR_00H.Code, BitConverter.ToString(reply));
        }

        /// <summary> Opens a shift, sells 2 x 50.00 on a receipt paid in cash and takes an X report. </summary>
        static void SellAndReport(ServiceFixture fixture)
        {
            Ok(fixture.Send(0xE0));
            Ok(fixture.Send(0x8D, 0));
            Ok(fixture.Send(0x80, Number(2000, 5).Concat(Number(5000, 5)).Concat(new byte[] { 1, 0, 0, 0, 0 }).Concat(Text("Хлеб ржаной")).ToArray()));
            Ok(fixture.Send(0x85, Number(10000, 5).Concat(new byte[15 + 2 + 4]).Concat(Text("")).ToArray()));
            Ok(fixture.Send(0x40));
        }

        [Theory]
        [InlineData("DEFAULT"), InlineData("EPSONT88IV"), InlineData("CITIZENCTS310II"), InlineData("SENORGTP180"), InlineData("BIXOLONSRP350III")]
        [InlineData("BIRCHBPT3B"), InlineData("PIRIT"), InlineData("RONGTARP328"), InlineData("NCR7197"), InlineData("MEBIUS3K")]
        [InlineData("ATOL77F"), InlineData("AURAFR01"), InlineData("FPG1000FKZ"), InlineData("PRIM88")]
        [InlineData("TG2480H")]
        public void PrintsReceiptAndXReportReportsPaperOutAndOpensDrawer(string model)
        {
            // TG2480H (USB, no drawer of its own): the LibUsbDotNet stand-in carries its endpoints over the simulator's line
            bool usb = model == "TG2480H";
            using (var device = new SimulatedDevice(model))
            using (new UsbDevice(usb ? device.PortName : null))
            using (var fixture = new ServiceFixture(deviceProtocol: device.Configuration, deviceDrivers: new DeviceDriversConfiguration
                {
                    Printer = PrinterDriverType.GetByCode(model), MoneyBox = MoneyBoxDriverType.DEFAULT, PrinterSettings = new Dictionary<string, string>()
                }))
            {
                SellAndReport(fixture);
                Ok(fixture.Send(0x28, 0));

                // the cash payment opens the drawer too: the POS's own pulse comes after the report
                string paper = "", last = usb ? "[cut" : "[drawer";
                for (int i = 0; i < 50 && !(paper.IndexOf("X-ОТЧЕТ") > 0 && paper.LastIndexOf(last) > paper.IndexOf("X-ОТЧЕТ")); i++, Thread.Sleep(100))
                    paper = File.ReadAllText(device.OutputPath);
                int item = paper.IndexOf("Хлеб ржаной"), report = paper.IndexOf("X-ОТЧЕТ", item + 1);
                Assert.True(item > 0 && report > item && paper.LastIndexOf(last) > report && paper.Contains("[drawer") != usb, paper);
                Assert.DoesNotContain("Отказ печати", paper);
                Assert.True(paper.IndexOf("[cut", item) > item && paper.IndexOf("[cut", item) < report && paper.IndexOf("[cut", report) > report, paper);

                // state queries print nothing
                byte[] state = null;
                for (int i = 0; i < 10; i++)
                    state = fixture.Send(0x11);
                Assert.Equal(paper, File.ReadAllText(device.OutputPath));
                Assert.True((state[13] & 0x80) != 0 && state[16] == 0, BitConverter.ToString(state));
                device.SetState("paper-out");
                for (int i = 0; i < 20 && (state[13] & 0x80) != 0; i++, Thread.Sleep(300))
                    state = fixture.Send(0x11);
                Assert.True((state[13] & 0x80) == 0 && state[16] == SubMode.SUBMODE_1.Number, BitConverter.ToString(state));
            }
        }

        /// <summary>
        /// DEFAULT: a money-box setting the POS writes reaches the Shtrih printer's table (0x1E), and copying the tables
        /// from the device (0x1F for every field) brings its values into the program's tables, also over a field only
        /// the program had changed; a graphic the POS loads (0xC0) and prints (0xC1) is printed over just the lines loaded
        /// into the printer
        /// </summary>
        [Fact]
        public void DefaultPrinterTakesMoneyBoxSettingsPrintsGraphicsAndTablesAreCopiedFromIt()
        {
            using (var device = new SimulatedDevice("DEFAULT"))
            using (var fixture = new ServiceFixture(deviceProtocol: device.Configuration, deviceDrivers: new DeviceDriversConfiguration
                {
                    Printer = PrinterDriverType.DEFAULT, MoneyBox = MoneyBoxDriverType.DEFAULT, PrinterSettings = new Dictionary<string, string>()
                }))
            {
                Ok(fixture.Send(0xC0, new byte[] { 1 }.Concat(Enumerable.Repeat((byte)0xAA, 40)).ToArray()));
                Ok(fixture.Send(0xC0, new byte[] { 2 }.Concat(Enumerable.Repeat((byte)0x55, 40)).ToArray()));
                Ok(fixture.Send(0xC1, 1, 2));
                Ok(fixture.Send(0x17, new byte[] { 2 }.Concat(Text("После графики")).ToArray()));
                string paper = "";
                for (int i = 0; i < 50 && !paper.Contains("После графики"); i++, Thread.Sleep(100))
                    paper = File.ReadAllText(device.OutputPath);
                Assert.Contains("[graphic lines 1-2 ", paper);

                // table 1 row 1 field 10: money-box impulse; table 6 row 1 field 1: tax rate A (program only)
                Ok(fixture.Send(0x1E, 1, 1, 0, 10, 50));
                Ok(fixture.Send(0x1E, 6, 1, 0, 1, 0x20, 0x03));
                decimal progress = 0;
                TablesTransferManager.LoadFromDevice(x => progress = x);

                var tables = new TablesManager(EmulatorType.SHTRIH_M_FR_KZ);
                Assert.Equal(100, progress);
                Assert.Equal(50, tables.SettingsTable.MoneyBoxOpenImpulsePeriod);
                Assert.Equal(new byte[] { 0, 0 }, tables[6].GetField(1, 1).ReadValue());
            }
        }

        /// <summary>
        /// WINDOWS on the CUPS printer "PDF" of cups-pdf (see DeviceDrivers.Tests' WindowsPrinterTests): the receipt and
        /// the report, each ended by its cut, land as two PDFs in ~/PDF (Cyrillic is not read back from them)
        /// </summary>
        [Fact]
        public void WindowsPrinterPrintsReceiptAndXReportAsPdfs()
        {
            var output = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF"));
            var started = DateTime.Now.AddSeconds(-1);
            using (var fixture = new ServiceFixture(deviceDrivers: new DeviceDriversConfiguration
                {
                    Printer = PrinterDriverType.WINDOWS, MoneyBox = MoneyBoxDriverType.DEFAULT,
                    PrinterSettings = new Dictionary<string, string> { { "PrinterName", "PDF" }, { "BillWidth", "42" }, { "FontName", "DejaVu Sans Mono" } }
                }))
            {
                SellAndReport(fixture);
                Assert.Equal(0, fixture.Send(0x11)[16]);
            }

            FileInfo[] pdfs = new FileInfo[0];
            for (int i = 0; i < 100 && pdfs.Length < 2; i++, Thread.Sleep(200))
                pdfs = output.Exists ? output.GetFiles("*.pdf").Where(x => x.LastWriteTime >= started).OrderBy(x => x.LastWriteTime).ThenBy(x => x.Name.Length).ThenBy(x => x.Name).ToArray() : pdfs;
            Assert.Equal(2, pdfs.Length);
            var receipt = PdfText(pdfs[0]);
            Assert.True(receipt.Contains("2.000 X 50.00") && receipt.Contains("=100.00"), receipt);
            Assert.Contains("0001", PdfText(pdfs[1]));
            foreach (var pdf in pdfs)
                pdf.Delete();
        }

        /// <summary>
        /// POS (OPOS) through the Microsoft.PointOfService stand-in, whose receipt station is a file: the receipt and the
        /// report, each with its cut
        /// </summary>
        [Fact]
        public void OposPrinterPrintsReceiptAndXReport()
        {
            var output = Path.Combine(Path.GetTempPath(), "opos-" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("POS_PRINTER_TestPrinter", output);
            try
            {
                using (var fixture = new ServiceFixture(deviceDrivers: new DeviceDriversConfiguration
                    {
                        Printer = PrinterDriverType.POS, MoneyBox = MoneyBoxDriverType.DEFAULT,
                        PrinterSettings = new Dictionary<string, string> { { "LogicDeviceName", "TestPrinter" } }
                    }))
                {
                    SellAndReport(fixture);
                    Assert.Equal(0, fixture.Send(0x11)[16]);
                }

                var paper = File.ReadAllText(output);
                int item = paper.IndexOf("Хлеб ржаной"), report = paper.IndexOf("X-ОТЧЕТ", item + 1);
                Assert.True(item > 0 && report > item && paper.IndexOf("[CUT", item) < report && paper.IndexOf("[CUT", report) > report, paper);
                Assert.Contains("[BITMAP", paper);
                Assert.DoesNotContain("Отказ печати", paper);
            }
            finally
            {
                Environment.SetEnvironmentVariable("POS_PRINTER_TestPrinter", null);
                File.Delete(output);
            }
        }

        /// <summary> The USB device the LibUsbDotNet stand-in finds (both endpoints on one path); none when null. </summary>
        sealed class UsbDevice : IDisposable
        {
            public UsbDevice(string path)
            {
                Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8", path);
                Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8_IN", path);
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8", null);
                Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8_IN", null);
            }
        }

        static string PdfText(FileInfo pdf)
        {
            var gs = Process.Start(new ProcessStartInfo("gs", "-q -sDEVICE=txtwrite -o - \"" + pdf.FullName + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = gs.StandardOutput.ReadToEnd();
            gs.WaitForExit();
            return text;
        }
    }
}
