/*
 * Drives the Epson T88IV printer adapter and money box driver through a loopback subclass of the
 * protocol. Each test then either compares the exact byte stream sent against a literal sequence,
 * or changes the answers to DLE EOT queries and reads the adapter's status properties. The adapter
 * and the money box share one loopback, so their commands land in one recorded list in call order.
 * The last test calls the Rongta RP328 real-time status types directly on raw status bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// ESC/POS family (EPSON TM-T88IV): the bytes the adapter sends and how it reads the DLE EOT status bytes
    /// </summary>
    public class EscPosPrinterTests
    {
        /// <summary>
        /// The Epson protocol with its port replaced by a loopback: commands are recorded, DLE EOT n is answered
        /// with the status byte given for n
        /// </summary>
        class EpsonLoopback : EpsonT88IVProtocolImplementation
        {
            /// <summary>
            /// Every byte passed to SendCommand or ExecuteCommand, in order. The tests clear it
            /// after construction, so the bytes sent while the adapter and money box are built stay
            /// out of the comparison.
            /// </summary>
            public readonly List<byte> Sent = new List<byte>();
            /// <summary>
            /// The answer for each DLE EOT n, keyed by n from 1 to 4; 0x12 for each makes the
            /// adapter report ready. A null value makes ExecuteCommand return null, so that query
            /// gets no reply.
            /// </summary>
            public readonly Dictionary<byte, byte?> Statuses = new Dictionary<byte, byte?> { { 1, 0x12 }, { 2, 0x12 }, { 3, 0x12 }, { 4, 0x12 } };

            public EpsonLoopback() : base(new ProtocolConfiguration()) { }

            public override void SendCommand(params byte[] command) { Sent.AddRange(command); }

            public override BitArray ExecuteCommand(params byte[] command)
            {
                Sent.AddRange(command);
                // Only a command starting 0x10 0x04 gets an answer, looked up by its third byte; a
                // key outside 1..4 throws KeyNotFoundException, and any other command returns
                // null.
                byte? reply = command[0] == 0x10 && command[1] == 0x04 ? Statuses[command[2]] : null;
                // The reply byte becomes an 8-bit BitArray whose index 0 is the byte's lowest bit,
                // as BitArray's byte-array constructor orders them.
                return reply.HasValue ? new BitArray(new[] { reply.Value }) : null;
            }

            public override void Dispose() { }
        }

        static byte[] Bytes(params object[] parts)
        {
            // Strings become their code page 866 bytes and anything else one byte, so Bytes(0x0A,
            // "Б", 12) gives three bytes; Convert.ToByte throws OverflowException for a number
            // above 255.
            return parts.SelectMany(x => x is string ? Encoding.GetEncoding(866).GetBytes((string)x) : new[] { Convert.ToByte(x) }).ToArray();
        }

        static bool Contains(List<byte> source, byte[] sequence)
        {
            // Compares sequence against the run starting at each position of source. An empty
            // sequence matches at position 0, even in an empty list.
            for (int i = 0; i + sequence.Length <= source.Count; i++)
            {
                if (source.Skip(i).Take(sequence.Length).SequenceEqual(sequence)) return true;
            }
            return false;
        }

        [Fact]
        public void PrintsTextBoldBarcodeCutAndOpensDrawer()
        {
            var port = new EpsonLoopback();
            var adapter = new EpsonT88IVPrinterAdapter(port);
            var moneyBox = new EpsonT88IVMoneyBoxDriver(port, () => 50, () => 100);
            port.Sent.Clear();

            adapter.PrintFontString(PrinterFont.NORMAL, "ИТОГ");
            adapter.PrintFontString(PrinterFont.BOLD, "Б");
            // Take(5) keeps the low five little-endian bytes, which hold the whole value because
            // it is below 2^40. The expected stream shows it sent as the twelve decimal digits
            // after a length byte of 12, between 0x1B 0x61 0x01 and 0x1B 0x61 0x00.
            adapter.PrintBarcode(BitConverter.GetBytes(460700123456UL).Take(5).ToArray());
            adapter.PerformKnifeCut(PrinterCutMode.FullCut);
            adapter.PerformSafeKnifeCut(PrinterCutMode.PartialCut);
            // The lambdas give the two bytes 50 and 100 that end the 0x1B 0x70 command, after the
            // drawer number 1.
            moneyBox.OpenMoneyBox(1);

            Assert.Equal(Bytes(
                0x1B, 0x21, 0x00, "ИТОГ", 0x0A,
                0x1B, 0x21, 0x20, "Б", 0x0A, 0x1B, 0x21, 0x00,
                0x1B, 0x61, 0x01, 0x1D, 0x6B, 0x43, 12, "460700123456", 0x1B, 0x61, 0x00,
                0x1D, 0x56, 0x00,
                0x1D, 0x56, 0x42, 0x00,
                0x1B, 0x70, 0x01, 50, 100), port.Sent.ToArray());
        }

        [Fact]
        public void ReadsStatusBytes()
        {
            var port = new EpsonLoopback();
            var adapter = new EpsonT88IVPrinterAdapter(port);
            Assert.True(adapter.IsReady);

            // offline status: bit 2 - cover open; paper status: bits 5, 6 - paper end
            port.Statuses[2] = 0x16;
            port.Statuses[4] = 0x72;
            // The answers were changed before the pause, and the properties are read only after
            // it; the test relies on this 600 ms delay for the new bytes to show.
            System.Threading.Thread.Sleep(600);
            Assert.True(adapter.CoverOpen);
            Assert.True(adapter.PaperOut);
            Assert.False(adapter.IsReady);

            // a byte whose fixed bits are wrong is no status: the printer counts as offline
            port.Statuses[2] = 0x12;
            // 0x13 differs from the good 0x12 only in bit 0, so the paper byte fails the fixed-bit
            // check even though no paper bit is set.
            port.Statuses[4] = 0x13;
            System.Threading.Thread.Sleep(600);
            Assert.False(adapter.IsOnline);

            // no answer at all
            port.Statuses[1] = null;
            // With DLE EOT 1 unanswered, constructing a new adapter on the same loopback throws,
            // so construction fails when the printer does not answer.
            Assert.Throws<com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Exceptions.EpsonT88IVDriverException>(
                () => new EpsonT88IVPrinterAdapter(port));
        }

        [Fact]
        public void RongtaStatusTypesReadTheirBytes()
        {
            Assert.Equal(4, (byte)RongtaRP328RealTimeStatusType.PaperStatus);
            // The Rongta types decode the same bytes the Epson test uses: 0x72 reads as paper out
            // here, and 0x16 as drawer signal high in the printer status.
            var paper = (RongtaRP328RealTimePaperStatus)RongtaRP328RealTimeStatusType.PaperStatus.Interpritate(new BitArray(new byte[] { 0x72 }));
            Assert.True(paper.PaperOut);
            var printer = (RongtaRP328RealTimePrinterStatus)RongtaRP328RealTimeStatusType.PrinterStatus.Interpritate(new BitArray(new byte[] { 0x16 }));
            Assert.True(printer.DrawerSignalHigh);
            Assert.Null(RongtaRP328RealTimeStatusType.ErrorStatus.Interpritate(null));
            // A null BitArray yields null rather than an exception, while 0x13 with its wrong
            // fixed bit makes the offline status throw.
            Assert.ThrowsAny<Exception>(() => RongtaRP328RealTimeStatusType.OfflineStatus.Interpritate(new BitArray(new byte[] { 0x13 })));
        }
    }
}
