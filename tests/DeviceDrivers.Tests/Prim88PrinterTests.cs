using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using Xunit;

namespace DeviceDrivers.Tests
{
    /// <summary>
    /// PRIM-88 in printer mode: ESC/POS bytes for printing, the framed text protocol (password, distinctive byte,
    /// hex fields, BCC) for KKT commands, and the status bytes of DLE 0..5
    /// </summary>
    public class Prim88PrinterTests
    {
        /// <summary>
        /// The PRIM-88 protocol with its port replaced by a loopback: written bytes are recorded, reads take the queued reply
        /// </summary>
        class Prim88Loopback : PRIM88ProtocolImplementation
        {
            public readonly List<byte> Sent = new List<byte>();
            public readonly Queue<byte> Replies = new Queue<byte>();

            public Prim88Loopback() : base(new ProtocolConfiguration()) { }

            public override void Write(params byte[] bytes) { Sent.AddRange(bytes); }

            public override void DirectWrite(params byte[] bytes) { Sent.AddRange(bytes); }

            public override byte[] ReadExisting() { return new byte[0]; }

            public override byte ReadByte() { return Replies.Dequeue(); }

            public override void Dispose() { }

            public void Reply(params byte[] bytes) { foreach (var b in bytes) Replies.Enqueue(b); }
        }

        // DLE 0..5 answers of a printer in printer mode with nothing to report
        static readonly byte[] GoodStatuses = { 0x12, 0x12, 0x12, 0x12, 0x16 };

        // STX, password, distinctive byte, fields separated by FS, ETX, BCC: the byte sum, low byte first, in hex
        static byte[] Frame(string password, byte distinctiveByte, string body)
        {
            var frame = new List<byte> { 0x02 };
            frame.AddRange(Encoding.ASCII.GetBytes(password));
            frame.Add(distinctiveByte);
            frame.AddRange(Encoding.ASCII.GetBytes(body.Replace('|', '\x1C')));
            frame.Add(0x03);
            int bcc = frame.Sum(x => x) & 0xFFFF;
            frame.AddRange(Encoding.ASCII.GetBytes(string.Format("{0:X2}{1:X2}", bcc & 0xFF, bcc >> 8)));
            return frame.ToArray();
        }

        [Fact]
        public void PrintsTextBoldCutAndOpensDrawer()
        {
            var port = new Prim88Loopback();
            port.Reply(0x12);   // DLE 0: command state, printer mode on
            var driver = new PRIM88DeviceDriver(port, "AERF");
            var adapter = new PRIM88PrinterAdapter(driver);
            var moneyBox = new PRIM88CashDrawerAdapter(driver, () => 5, () => 10);
            port.Sent.Clear();

            adapter.PrintFontString(PrinterFont.NORMAL, "ИТОГ");
            adapter.PrintFontString(PrinterFont.BOLD, "Б");
            adapter.PerformKnifeCut(PrinterCutMode.FullCut);
            moneyBox.OpenMoneyBox(0);

            var encoding = new PRIM88Encoding();
            var expected = new byte[] { 0x1B, 0x21, 0x00 }.Concat(encoding.GetBytes("ИТОГ")).Concat(new byte[] { 0x0A })
                .Concat(new byte[] { 0x1B, 0x21, 0x20 }).Concat(encoding.GetBytes("Б")).Concat(new byte[] { 0x0A, 0x1B, 0x21, 0x00 })
                .Concat(new byte[] { 0x1D, 0x56, 0x00 })
                .Concat(new byte[] { 0x1B, 0x70, 0x00, 5, 10 });
            Assert.Equal(expected.ToArray(), port.Sent.ToArray());
        }

        [Fact]
        public void SendsFramedCommandAndParsesReply()
        {
            var port = new Prim88Loopback();
            var driver = new PRIM88DeviceDriver(port, "AERF");

            port.Reply(Frame("", 0x21, "44|00|0000|0000|1212121216"));
            var result = driver.Программирование_параметров_открытия_денежного_ящика(5, 10);

            Assert.Equal(Frame("AERF", 0x21, "44|05|0A|0000"), port.Sent.ToArray());
            Assert.Equal(0x44, result.Код_сообщения);
            Assert.True(result.Постоянный_статус_ККТ.Контрольная_память_в_норме);
            Assert.False(result.Состояние_печатающего_устройства.PaperStatus.Чековая_лента_закончилась);

            // error code 05 in the reply: the command is reported as not executed
            port.Reply(Frame("", 0x22, "44|00|0000|0500|1212121216"));
            var error = Assert.Throws<CommandNotExecutedException>(() => driver.Программирование_параметров_открытия_денежного_ящика(5, 10));
            Assert.Equal(5, error.ErrorCode);
        }

        [Fact]
        public void ReadsPrinterStatusBytes()
        {
            var port = new Prim88Loopback();
            port.Reply(0x12);
            var adapter = new PRIM88PrinterAdapter(new PRIM88DeviceDriver(port, "AERF"));

            port.Reply(GoodStatuses);
            Assert.True(adapter.IsReady);

            // DLE 2: bit 2 - cover open; DLE 4: bits 5 and 6 - paper end
            System.Threading.Thread.Sleep(600);
            port.Reply(0x12, 0x16, 0x12, 0x72, 0x16);
            Assert.True(adapter.CoverOpen);
            Assert.True(adapter.PaperOut);
            Assert.False(adapter.IsReady);
        }
    }
}
