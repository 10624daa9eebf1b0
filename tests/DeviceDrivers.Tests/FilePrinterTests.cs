using System;
using System.Drawing;
using System.IO;
using System.Linq;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// D2: the FILE printer as the device drivers manager builds it (FilePrinterAdapter on the printer folder
    /// under a PrinterDriver) writes lines with their fonts, feeds and cuts to the output file and graphics as PNG
    /// </summary>
    public class FilePrinterTests : IDisposable
    {
        readonly DirectoryInfo printerDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "fileprinter-" + Guid.NewGuid().ToString("N"), "Printer"));

        public void Dispose()
        {
            printerDirectory.Parent.Delete(true);
        }

        [Fact]
        public void WritesLinesFontsFeedsCutsAndGraphic()
        {
            var adapter = new FilePrinterAdapter(printerDirectory);
            var printer = new PrinterDriver(adapter, true, true);

            printer.PrintFontString(PrinterFont.NORMAL, "Кассовый чек\r\nИТОГ");
            printer.PrintFontString(PrinterFont.BOLD, new string('=', 40));
            printer.FeedNPrintLines(3);
            printer.PrintGraphic(new Graphic(new[] { new byte[] { 0x01 }, new byte[] { 0x80 } }));
            printer.PerformKnifeCut();

            var lines = File.ReadAllLines(Path.Combine(printerDirectory.FullName, "PrinterOutput.txt"));
            Assert.Equal("Кассовый чек".PadRight(36) + " [NORMAL]", lines[0]);
            Assert.Equal("ИТОГ".PadRight(36) + " [NORMAL]", lines[1]);
            Assert.Equal(new string('=', 36) + " [BOLD]", lines[2]);
            Assert.Equal("====".PadRight(36) + " [BOLD]", lines[3]);
            Assert.Equal("[ПРОМОТКА СТРОК: 3]", lines[5].Trim());
            Assert.StartsWith("[ГРАФИКА: ", lines[8].Trim());
            Assert.Equal("[ОТРЕЗКА: ПОЛНАЯ]", lines[11].Trim());

            var png = printerDirectory.GetFiles("*.png").Single();
            Assert.Equal(lines[8].Trim().Substring("[ГРАФИКА: ".Length).TrimEnd(']'), Path.GetFileNameWithoutExtension(png.Name));
            using (var image = new Bitmap(png.FullName))
            {
                // 40 bytes per line; the lowest bit of a byte is its leftmost dot
                Assert.Equal(new Size(320, 2), image.Size);
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(7, 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(0, 1).ToArgb());
            }
        }
    }
}
