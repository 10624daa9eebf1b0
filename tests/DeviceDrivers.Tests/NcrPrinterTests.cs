/*
 * Checks the MEBIUS-3K printer adapter and money box driver against a loopback protocol that
 * records sent bytes and answers status queries from a table. The first test compares the whole
 * byte stream of two text lines, a barcode, a cut and a drawer opening. The second test changes
 * the status answers and reads the adapter's properties. The adapter, through
 * MEBIUS3KDeviceDriver, and the money box share one loopback, so the recorded bytes follow call
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.NCR;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// NCR family (MEBIUS-3K, NCR 7197 command set): the bytes the MEBIUS adapter sends and how it reads DLE EOT status bytes
    /// </summary>
    public class NcrPrinterTests
    {
        /// <summary>
        /// The MEBIUS protocol with its port replaced by a loopback: commands are recorded, DLE EOT n is answered from Statuses
        /// </summary>
        class MebiusLoopback : MEBIUS3KProtocolImplementation
        {
            public readonly List<byte> Sent = new List<byte>();
            /// <summary>
            /// Keyed by the third byte of the query. Unlike the Epson loopback the values are not
            /// nullable, so every query is answered. The initial 0x16 for key 1 has bit 2 set,
            /// which the adapter reads as drawer closed.
            /// </summary>
            public readonly Dictionary<byte, byte> Statuses = new Dictionary<byte, byte> { { 1, 0x16 }, { 2, 0x12 }, { 3, 0x12 }, { 4, 0x12 } };

            public MebiusLoopback() : base(new ProtocolConfiguration(), 0, 0, 0, 0) { }

            public override void SendCommand(params byte[] command) { Sent.AddRange(command); }

            public override BitArray ExecuteCommand(params byte[] command)
            {
                Sent.AddRange(command);
                // The first two bytes are not checked: every ExecuteCommand call is answered by
                // its third byte, and a command shorter than three bytes throws.
                return new BitArray(new[] { Statuses[command[2]] });
            }

            public override void Dispose() { }
        }

        [Fact]
        public void PrintsTextBoldBarcodeCutAndOpensDrawer()
        {
            var port = new MebiusLoopback();
            var adapter = new MEBIUS3K_DEFAULT_PrinterAdapter(new MEBIUS3KDeviceDriver(port, "0"));
            var moneyBox = new MEBIUS3KMoneyBoxDriver(port, () => 50, () => 100);
            port.Sent.Clear();

            adapter.PrintFontString(PrinterFont.NORMAL, "ИТОГ");
            adapter.PrintFontString(PrinterFont.BOLD, "Б");
            // These bytes are 123456 in little-endian order (0x01E240). The expected stream shows
            // them sent as twelve zero-padded digits after 0x1D 0x6B 0x02, ended by 0x00, rather
            // than with the Epson length prefix.
            adapter.PrintBarcode(new byte[] { 0x40, 0xE2, 0x01, 0x00, 0x00 });
            adapter.PerformKnifeCut(PrinterCutMode.PartialCut);
            moneyBox.OpenMoneyBox(0);

            var cp866 = Encoding.GetEncoding(866);
            // Fonts switch by single bytes here: 0x13 before normal text and 0x12 before bold,
            // with 0x17 after each line. Bold is followed by 0x13 to return to normal.
            var expected = new byte[] { 0x13 }.Concat(cp866.GetBytes("ИТОГ")).Concat(new byte[] { 0x17 })
                .Concat(new byte[] { 0x12 }).Concat(cp866.GetBytes("Б")).Concat(new byte[] { 0x17, 0x13 })
                .Concat(new byte[] { 0x1B, 0x61, 0x01, 0x1D, 0x6B, 0x02 }).Concat(Encoding.ASCII.GetBytes("000000123456")).Concat(new byte[] { 0x00, 0x1B, 0x61, 0x00 })
                .Concat(new byte[] { 0x1D, 0x56, 0x01 })
                .Concat(new byte[] { 0x1B, 0x70, 0x00, 50, 100 });
            Assert.Equal(expected.ToArray(), port.Sent.ToArray());
        }

        [Fact]
        public void ReadsStatusBytes()
        {
            var port = new MebiusLoopback();
            var adapter = new MEBIUS3K_DEFAULT_PrinterAdapter(new MEBIUS3KDeviceDriver(port, "0"));
            Assert.True(adapter.IsReady);
            // Starts from the default table, where DLE EOT 1 is 0x16 with bit 2 set, so the drawer
            // reads as closed.
            Assert.False(adapter.CashDrawerOpen);

            // DLE EOT 2: bit 2 - cover open; DLE EOT 4: bits 5, 6 - paper end; DLE EOT 1: bit 2 clear - drawer open
            port.Statuses[1] = 0x12;
            port.Statuses[2] = 0x16;
            port.Statuses[4] = 0x72;
            // The properties are read only after this pause; the test relies on it for the changed
            // answers to show.
            System.Threading.Thread.Sleep(600);
            Assert.True(adapter.CashDrawerOpen);
            Assert.True(adapter.CoverOpen);
            Assert.True(adapter.PaperOut);
            Assert.False(adapter.IsReady);
        }
    }
}
