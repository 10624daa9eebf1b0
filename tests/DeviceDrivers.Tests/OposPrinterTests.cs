/*
 * Runs the OPOS printer adapter with POS_PRINTER_TestPrinter pointing its receipt station at a
 * file, then compares the file's whole text with the markup expected for each call. The variable
 * is set in the test and cleared in Dispose, so it does not carry over to other tests in the same
 * process.
 */
using System;
using System.IO;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.Pos;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// POS (OPOS) printer: the adapter's calls through the Microsoft.PointOfService stand-in, whose receipt station is a file
    /// </summary>
    public class OposPrinterTests : IDisposable
    {
        readonly DirectoryInfo directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "opos-" + Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("POS_PRINTER_TestPrinter", null);
            // Deletes recursively, taking the receipt file and the Printer folder with its bitmap
            // along.
            directory.Delete(true);
        }

        [Fact]
        public void PrintsTextBoldGraphicAndCut()
        {
            directory.Create();
            var output = Path.Combine(directory.FullName, "receipt.txt");
            Environment.SetEnvironmentVariable("POS_PRINTER_TestPrinter", output);

            // The last argument is the folder where PrintGraphic leaves IMAGE_BUFFER.bmp, which
            // the test checks after the adapter is disposed.
            using (var adapter = new BasicOPOSPrinterAdapter("TestPrinter", 0, 1, 0, new DirectoryInfo(Path.Combine(directory.FullName, "Printer"))))
            {
                Assert.True(adapter.IsReady);
                Assert.Equal(42, adapter.ReadFontSettings(PrinterFont.NORMAL).LineLength);

                adapter.PrintFontString(PrinterFont.NORMAL, "ИТОГ");
                adapter.PrintFontString(PrinterFont.BOLD, "Б");
                adapter.PrintGraphic(new Graphic(new[] { new byte[] { 0x01 } }));
                adapter.PerformKnifeCut(PrinterCutMode.PartialCut);
            }

            var bitmap = Path.Combine(directory.FullName, "Printer", "IMAGE_BUFFER.bmp");
            Assert.True(File.Exists(bitmap));
            // Each call leaves one line: <N> or <bC> mark the font, the graphic becomes a BITMAP
            // line naming the buffer file, and the partial cut is written as CUT 90%.
            Assert.Equal(
                "<N>ИТОГ\n" +
                "<bC>Б\n" +
                "[BITMAP " + bitmap + " width=-11 alignment=-2]\n" +
                "[CUT 90%]\n",
                File.ReadAllText(output));
        }
    }
}
