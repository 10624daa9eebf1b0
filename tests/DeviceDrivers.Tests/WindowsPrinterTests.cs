using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// D4: the WINDOWS printer (GDI printing; under Mono System.Drawing.Printing hands the page to CUPS) on the CUPS
    /// printer "PDF" of cups-pdf (lpadmin -p PDF -v cups-pdf:/ -E): the receipt lands as a PDF in ~/PDF with its lines
    /// (cups-pdf's Out directory for the job's user)
    /// </summary>
    public class WindowsPrinterTests
    {
        [Fact]
        public void ReceiptLandsAsPdfOnTheCupsPrinter()
        {
            var output = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF"));
            var started = DateTime.Now.AddSeconds(-1);

            using (var adapter = new WindowsPrinterAdapter("PDF", 42, "DejaVu Sans Mono", 8, "DejaVu Sans Mono", 12))
            {
                var printer = new PrinterDriver(adapter, true, true);
                Assert.True(printer.IsReady);
                printer.PrintFontString(PrinterFont.NORMAL, "Хлеб ржаной 2 x 50.00");
                printer.PrintGraphic(new com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage.Graphic(Enumerable.Repeat(Enumerable.Repeat((byte)0x0F, 64).ToArray(), 60).ToArray()));
                printer.PrintFontString(PrinterFont.BOLD, "ИТОГ =100.00");
                printer.PrintFontString(PrinterFont.NORMAL, "line 3");
                printer.PerformKnifeCut();
            }

            FileInfo pdf = null;
            for (int i = 0; i < 100 && pdf == null; i++, Thread.Sleep(200))
                pdf = output.Exists ? output.GetFiles("*.pdf").FirstOrDefault(x => x.LastWriteTime >= started) : null;
            Assert.NotNull(pdf);

            var text = Process.Start(new ProcessStartInfo("gs", "-q -sDEVICE=txtwrite -o - \"" + pdf.FullName + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string content = text.StandardOutput.ReadToEnd();
            text.WaitForExit();
            pdf.Delete();
            // the PDF's fonts carry no Unicode map for Cyrillic: the Latin and digits are read back
            Assert.True(content.IndexOf("=100.00") > content.IndexOf("2 x 50.00") && content.IndexOf("2 x 50.00") >= 0, content);
        }
    }
}
