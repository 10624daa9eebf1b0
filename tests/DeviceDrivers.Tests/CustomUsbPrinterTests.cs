/*
 * Drives the USB receipt-printer adapter over a transport whose output and input endpoints are
 * files named by two environment variables. A canned status reply is placed in the input file. The
 * test then compares every byte written after the adapter's own setup with the expected command
 * stream, and checks the paper state the adapter reports from that reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// CUSTOM TG2480H over USB: the printer's USB transport through the LibUsbDotNet stand-in, whose endpoints are files
    /// </summary>
    public class CustomUsbPrinterTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance; Dispose deletes it along with its files.
        /// </summary>
        readonly string directory = Path.Combine(Path.GetTempPath(), "tg2480h-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Cleared so that no later test finds the variables pointing at the deleted folder.
            Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8", null);
            Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8_IN", null);
            Directory.Delete(directory, true);
        }

        [Fact]
        public void PrintsTextBoldAndCutAndReadsFullStatus()
        {
            Directory.CreateDirectory(directory);
            var output = Path.Combine(directory, "out.bin");
            var input = Path.Combine(directory, "in.bin");
            // reply to DLE EOT 20: two header bytes, then paper (bit 0 - no paper), user, recoverable and unrecoverable error bytes
            File.WriteAllBytes(input, new byte[] { 0x10, 0x0F, 0x01, 0x00, 0x00, 0x00 });
            // The first variable names the output endpoint file and the second the input one.
            Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8", output);
            Environment.SetEnvironmentVariable("LIBUSB_DEVICE_0DD4_01A8_IN", input);

            long initializationLength;
            using (var usb = new TG2480HUsbProtocolImplementation(500, 500, 1, 10))
            {
                var adapter = new TG2480HPrinterAdapter(usb, 76, true, false);
                // The file length taken right after the adapter is built marks where its setup
                // bytes end, so the comparison skips them.
                initializationLength = new FileInfo(output).Length;

                adapter.PrintFontString(PrinterFont.NORMAL, "ИТОГ");
                adapter.PrintFontString(PrinterFont.BOLD, "Б");
                adapter.PerformKnifeCut(PrinterCutMode.FullCut);

                // From the canned reply, the paper byte 0x01 has bit 0 set, so PaperOut is true
                // and the printer is not ready.
                Assert.True(adapter.PaperOut);
                Assert.False(adapter.IsReady);
            }

            // Printed text is expected in code page 866.
            var cp866 = Encoding.GetEncoding(866);
            // Normal text is sent as GS ! 0, the text and LF; bold as GS ! 0x10, the text, LF and
            // GS ! 0 to switch back; the full cut as ESC i; and last, DLE EOT 20, the status
            // query.
            var expected = new byte[] { 0x1D, 0x21, 0x00 }.Concat(cp866.GetBytes("ИТОГ")).Concat(new byte[] { 0x0A })
                .Concat(new byte[] { 0x1D, 0x21, 0x10 }).Concat(cp866.GetBytes("Б")).Concat(new byte[] { 0x0A, 0x1D, 0x21, 0x00 })
                .Concat(new byte[] { 0x1B, 0x69 })
                .Concat(new byte[] { 0x10, 0x04, 0x14 });
            Assert.Equal(expected.ToArray(), File.ReadAllBytes(output).Skip((int)initializationLength).ToArray());
        }
    }
}
