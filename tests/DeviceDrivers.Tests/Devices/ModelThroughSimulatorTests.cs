/*
 * Runs each serial printer model's adapter and money-box driver against a simulated device. Create
 * wires the protocol, an optional device driver, the printer adapter and the drawer driver into
 * one disposable Model, configured from the simulator's ProtocolConfiguration. The main theory
 * prints a receipt and a report with normal and bold lines and two cuts, and opens the drawer. It
 * then reads the simulator's paper log, switches the simulator's state, and polls until the
 * adapter reports paper out. A second theory checks near-end reporting for the models listed on
 * it.
 */
using System;
using System.Linq;
using System.Threading;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using Xunit;
using MoneyBoxes = com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;

namespace DeviceDrivers.Tests.Devices
{
    /// <summary>
    /// Each serial model's printer adapter and money-box driver, created as FRCore's DeviceDriversManager creates
    /// them (empty printer settings, money box DEFAULT, impulse 50/100 ms; DEFAULT is a Shtrih-M register, access password 30), against its simulator: a receipt and a
    /// report (text and bold), cuts, the state the adapter reports (paper out from the simulator's state switch)
    /// and the drawer, checked on the simulator's print log.
    /// </summary>
    public class ModelThroughSimulatorTests
    {
        class Model : IDisposable
        {
            /// <summary>
            /// Held on its own so that Dispose closes the transport as well as the adapters built
            /// on it.
            /// </summary>
            public IDisposable Protocol;
            public IPrinterAdapter Printer;
            public IMoneyBoxDriver MoneyBox;

            public void Dispose()
            {
                // Disposes the drawer, then the printer, then the protocol, so the transport
                // closes last; null parts are skipped.
                foreach (var part in new IDisposable[] { MoneyBox, Printer, Protocol }.Where(x => x != null))
                    part.Dispose();
            }
        }

        /// <summary>
        /// Delegates, as the drawer drivers' constructors take them, returning 50 and 100.
        /// </summary>
        static readonly Func<byte> Impulse = () => 50, Pause = () => 100;

        static Model Create(string model, ProtocolConfiguration configuration)
        {
            // Wiring differs per model: some adapters wrap a device driver built on the protocol,
            // others take the protocol directly, and the drawer driver takes whichever of the two
            // that model's printer side uses.
            switch (model)
            {
                case "DEFAULT":
                {
                    var protocol = new SHTRIHProtocolImplementation(configuration);
                    var driver = new SHTRIHDeviceDriver(protocol, 30);
                    // One driver instance serves both the printer adapter and the cash-drawer
                    // adapter.
                    return new Model { Protocol = protocol, Printer = new SHTRIH_M_FR_PrinterAdapter(driver), MoneyBox = new SHTRIHCashDrawerAdapter(driver) };
                }
                case "PRIM88":
                {
                    var protocol = new PRIM88ProtocolImplementation(configuration);
                    var driver = new PRIM88DeviceDriver(protocol, "AERF");
                    // The printer and drawer adapters share the device driver built just above.
                    return new Model { Protocol = protocol, Printer = new PRIM88PrinterAdapter(driver), MoneyBox = new PRIM88CashDrawerAdapter(driver, Impulse, Pause) };
                }
                case "NCR7197":
                {
                    var protocol = new NCR7197ProtocolImplementation(configuration);
                    return new Model { Protocol = protocol, Printer = new NCR7197PrinterAdapter(protocol), MoneyBox = new MoneyBoxes.NCR.NCR7197MoneyBoxDriver(protocol, Impulse, Pause) };
                }
                case "MEBIUS3K":
                {
                    var protocol = new MEBIUS3KProtocolImplementation(configuration, 5000, 0, 5000, 500);
                    // The printer adapter comes from a factory over the device driver rather than
                    // from a constructor, while the drawer driver works on the protocol.
                    var printer = new MEBIUS3KPrinterAdapterFactory(new MEBIUS3KDeviceDriver(protocol, ""), false).FetchPrinterAdapter();
                    return new Model { Protocol = protocol, Printer = printer, MoneyBox = new MoneyBoxes.NCR.MEBIUS3KMoneyBoxDriver(protocol, Impulse, Pause) };
                }
                case "AURAFR01":
                {
                    var protocol = new ATOLProtocolImplementationV2(configuration);
                    // The adapter gets the protocol through a configuration object with access
                    // passwords 0 and 30, while the drawer driver takes the same protocol and 0.
                    var printer = new AURAFR01PrinterAdapter(new AURAFR01PrinterAdapterConfiguration { ProtocolImplementation = protocol, AccessPassword = 0, UserAccessPassword = 30, Use80mmPaper = true, BarcodeFontName = "Arial", BarcodeFontSize = 22 });
                    return new Model { Protocol = protocol, Printer = printer, MoneyBox = new MoneyBoxes.ATOL.AURAFR01MoneyBoxDriver(protocol, 0) };
                }
                case "ATOL77F":
                {
                    var protocol = new ATOLProtocolImplementationV2(configuration);
                    // Wired the same way as the previous model, with the same protocol class,
                    // passwords and barcode font.
                    var printer = new ATOL77FPrinterAdapter(new ATOL77FPrinterAdapterConfiguration { ProtocolImplementation = protocol, AccessPassword = 0, UserAccessPassword = 30, Use80mmPaper = true, BarcodeFontName = "Arial", BarcodeFontSize = 22 });
                    return new Model { Protocol = protocol, Printer = printer, MoneyBox = new MoneyBoxes.ATOL.ATOL77FMoneyBoxDriver(protocol, 0) };
                }
                case "FPG1000FKZ":
                {
                    var protocol = new FPG1000FKZProtocolImplementation(configuration);
                    // This drawer adapter takes the protocol and the impulse only, with no pause.
                    return new Model { Protocol = protocol, Printer = new FPG1000FKZPrinterAdapter(new FPG1000FKZDeviceDriver(protocol), true), MoneyBox = new FPG1000FKZCashDrawerAdapter(protocol, Impulse) };
                }
                case "SENORGTP180":
                {
                    var protocol = new SenorGTP180ProtocolImplementation(configuration);
                    return new Model { Protocol = protocol, Printer = new SenorGTP180PrinterAdapter(protocol), MoneyBox = new SenorGTP180MoneyBoxDriver(protocol, Impulse, Pause) };
                }
                case "CITIZENCTS310II":
                {
                    var protocol = new CitizenCTS310IIProtocolImplementation(configuration);
                    return new Model { Protocol = protocol, Printer = new CitizenCTS310IIPrinterAdapter(protocol), MoneyBox = new MoneyBoxes.CITIZEN.CitizenCTS310IIMoneyBoxDriver(protocol, Impulse, Pause) };
                }
                case "RONGTARP328":
                {
                    var protocol = new RongtaRP328ProtocolImplementation(configuration);
                    var driver = new RongtaRP328DeviceDriver(protocol);
                    // The drawer driver is built on the device driver, not the protocol.
                    return new Model { Protocol = protocol, Printer = new RongtaRP328PrinterAdapter(driver), MoneyBox = new MoneyBoxes.RONGTA.RongtaRP328MoneyBoxDriver(driver, Impulse, Pause) };
                }
                case "EPSONT88IV":
                {
                    var protocol = new EpsonT88IVProtocolImplementation(configuration);
                    return new Model { Protocol = protocol, Printer = new EpsonT88IVPrinterAdapter(protocol), MoneyBox = new MoneyBoxes.EpsonT88IVMoneyBoxDriver(protocol, Impulse, Pause) };
                }
                case "PIRIT":
                {
                    var protocol = new PIRITProtocolImplementation(configuration);
                    // The wrapper is shared by the printer configuration and the drawer driver.
                    var driver = new PIRITDeviceDriverWrapper(protocol);
                    var printer = new PIRITPrinterAdapter(new PIRITPrinterAdapterConfiguration { DeviceDriver = driver, Use80mmPaper = true, LineSpacing = 48 });
                    return new Model { Protocol = protocol, Printer = printer, MoneyBox = new MoneyBoxes.PIRIT.PIRITMoneyBoxDriver(driver, Impulse, Pause) };
                }
                case "BIXOLONSRP350III":
                {
                    var protocol = new BixolonSRP350IIIProtocolImplementation(configuration);
                    var driver = new BixolonSRP350IIIDeviceDriver(protocol);
                    return new Model { Protocol = protocol, Printer = new BixolonSRP350IIIPrinterAdapter(driver), MoneyBox = new MoneyBoxes.BIXOLON.BixolonSRP350IIIMoneyBoxDriver(driver, Impulse, Pause) };
                }
                case "BIRCHBPT3B":
                {
                    var protocol = new BirchBPT3BProtocolImplementation(configuration);
                    var driver = new BirchBPT3BDeviceDriver(protocol);
                    return new Model { Protocol = protocol, Printer = new BirchBPT3BPrinterAdapter(driver), MoneyBox = new MoneyBoxes.BIRCH.BirchBPT3BMoneyBoxDriver(driver, Impulse, Pause) };
                }
            }
            // An unknown model name throws, so a theory row without a case here fails at once.
            throw new NotSupportedException(model);
        }

        static string LineOf(string paper, string text)
        {
            // Returns the first printed line containing the text, or null when no line does.
            return paper.Split('\n').FirstOrDefault(x => x.Contains(text));
        }

        static void Until(Func<bool> condition)
        {
            // Polls up to 30 times at 200 ms, about 6 seconds, and returns quietly on timeout; the
            // assertion that follows is what fails.
            for (int i = 0; i < 30 && !condition(); i++)
                Thread.Sleep(200);
        }

        [Theory]
        [InlineData("EPSONT88IV"), InlineData("CITIZENCTS310II"), InlineData("SENORGTP180"), InlineData("BIXOLONSRP350III")]
        [InlineData("BIRCHBPT3B"), InlineData("PIRIT"), InlineData("RONGTARP328")]
        [InlineData("NCR7197"), InlineData("MEBIUS3K")]
        [InlineData("ATOL77F"), InlineData("AURAFR01")]
        [InlineData("FPG1000FKZ")]
        [InlineData("PRIM88"), InlineData("DEFAULT")]
        public void PrintsCutsReportsStateAndOpensDrawer(string modelName)
        {
            // The simulator is created first and disposed last, after the model has closed its
            // transport.
            using (var device = new SimulatedDevice(modelName))
            using (var model = Create(modelName, device.Configuration))
            {
                var printer = model.Printer;
                // A fresh device must be online with paper before anything is printed.
                Assert.True(printer.IsOnline);
                Assert.False(printer.PaperOut);

                printer.PrintFontString(PrinterFont.NORMAL, "ЧЕК N 17");
                printer.PrintFontString(PrinterFont.NORMAL, "Хлеб 2 x 50.00");
                printer.PrintFontString(PrinterFont.BOLD, "ИТОГ =100.00");
                printer.PerformKnifeCut(PrinterCutMode.FullCut);
                printer.PrintFontString(PrinterFont.BOLD, "X-ОТЧЕТ");
                printer.PrintFontString(PrinterFont.NORMAL, "Продажи 100.00");
                printer.PerformSafeKnifeCut(PrinterCutMode.PartialCut);
                // Opens drawer 0 after the last cut; the log must then hold a drawer marker.
                model.MoneyBox.OpenMoneyBox(0);

                // The printed log, split on \n by LineOf, with cuts and drawer pulses appearing as
                // bracketed markers.
                var paper = device.Paper("drawer");
                Assert.Contains("Хлеб 2 x 50.00", paper);
                Assert.Contains("ЧЕК N 17", paper);
                Assert.Contains("Продажи 100.00", paper);
                // Bold is checked without knowing each model's markup: whatever surrounds a bold
                // line's text must differ from what surrounds the normal line's text.
                var normal = LineOf(paper, "Хлеб 2 x 50.00");
                Assert.NotEqual(normal.Replace("Хлеб 2 x 50.00", ""), LineOf(paper, "ИТОГ =100.00").Replace("ИТОГ =100.00", ""));
                Assert.NotEqual(normal.Replace("Хлеб 2 x 50.00", ""), LineOf(paper, "X-ОТЧЕТ").Replace("X-ОТЧЕТ", ""));
                // The first cut after the total must fall before the report heading, and another
                // cut must follow the report's sales line; the whole log is shown as the failure
                // message.
                var cut = paper.IndexOf("[cut", paper.IndexOf("ИТОГ =100.00"));
                Assert.True(cut > 0 && cut < paper.IndexOf("X-ОТЧЕТ") && paper.IndexOf("[cut", paper.IndexOf("Продажи 100.00")) > 0, paper);
                Assert.Contains("[drawer", paper);

                // Changes what the simulator answers to status queries; the adapter may see it
                // only on a later query, so the test polls for it.
                device.SetState("paper-out");
                Until(() => printer.PaperOut);
                Assert.True(printer.PaperOut);
                // Paper out must also make the printer not ready.
                Assert.False(printer.IsReady);
            }
        }

        /// <summary> A roll running low (DLE EOT 4, bits 2 and 3) is told apart from one run out (bits 5 and 6). </summary>
        [Theory]
        [InlineData("EPSONT88IV"), InlineData("SENORGTP180"), InlineData("PIRIT"), InlineData("RONGTARP328")]
        public void ReportsPaperNearEnd(string modelName)
        {
            using (var device = new SimulatedDevice(modelName))
            using (var model = Create(modelName, device.Configuration))
            {
                // A fresh device must not report near end.
                Assert.False(model.Printer.PaperNearEnd);
                device.SetState("paper-near-end");
                // Waits through the same polling as paper out, because the state change reaches
                // the adapter only through later status queries.
                Until(() => model.Printer.PaperNearEnd);
                Assert.True(model.Printer.PaperNearEnd);
                // Near end must not be reported as paper out.
                Assert.False(model.Printer.PaperOut);
            }
        }
    }
}
