/*
 * Stands in for a Shtrih-M fiscal register used as the receipt printer (PrinterDriverType DEFAULT).
 * Link layer: ENQ is answered NAK when idle (ACK plus the answer again when the last answer was
 * not acknowledged); a frame STX LEN data LRC(xor of LEN and data) is acknowledged, then answered
 * with STX LEN cmd error ... LRC, which the host acknowledges. Commands: 0x10 short state (lever,
 * check roll and sensors on; drawer flag while the drawer is open), 0x1E/0x1F table write/read,
 * 0x26 font settings, 0x12/0x17/0x2F print, 0x29 feed, 0x25 cut, 0x28 drawer, 0xB0 continue,
 * 0xC0/0xC1 and 0xC4/0xC3 graphics (lines 1..200 and 1..1200, others refused with 33h),
 * 0xC5 graphic line, 0xC2 EAN-13, 0xFC device type; other commands are refused with 37h.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    public class ShtrihSimulator : Simulator
    {
        private const byte STX = 0x02, ENQ = 0x05, ACK = 0x06, NAK = 0x15;
        private const byte OperatorNumber = 30;
        private const int GraphicWidth = 40;

        private static readonly ushort[,] Fonts = { { 576, 12, 41 }, { 576, 24, 77 }, { 576, 12, 29 }, { 576, 24, 41 }, { 570, 10, 26 }, { 576, 12, 41 }, { 576, 12, 41 } };

        private readonly CodePage encoding = CodePage.Rk1048;
        private readonly Dictionary<string, byte[]> tables = new Dictionary<string, byte[]>();
        private readonly Dictionary<int, byte[]> graphic = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> extendedGraphic = new Dictionary<int, byte[]>();
        private byte[] unacknowledged;

        public ShtrihSimulator() : base("SHTRIH-M-FR")
        {
        }

        public override void Run()
        {
            while (true)
            {
                byte b = Port.ReadByte();
                if (b == ENQ)
                {
                    if (unacknowledged == null)
                        Port.Write(NAK);
                    else
                    {
                        Port.Write(ACK);
                        Port.Write(unacknowledged);
                    }
                }
                else if (b == ACK)
                    unacknowledged = null;
                else if (b == NAK && unacknowledged != null)
                    Port.Write(unacknowledged);
                else if (b == STX)
                    ReceiveFrame();
            }
        }

        private void ReceiveFrame()
        {
            byte length = Port.ReadByte();
            var data = Port.ReadBytes(length);
            byte lrc = Port.ReadByte();
            if (data.Aggregate(length, (x, y) => (byte)(x ^ y)) != lrc || length == 0)
            {
                Port.Write(NAK);
                return;
            }

            Port.Write(ACK);
            var answer = Execute(data[0], data.Skip(1).ToArray());
            var frame = new List<byte> { STX, (byte)answer.Length };
            frame.AddRange(answer);
            frame.Add(answer.Aggregate((byte)answer.Length, (x, y) => (byte)(x ^ y)));
            unacknowledged = frame.ToArray();
            Port.Write(unacknowledged);
        }

        /// <summary>
        /// The operator password in the first four parameter bytes is never checked here, whereas a
        /// real Shtrih-M register refuses a command that comes with a wrong password.
        /// </summary>
        private byte[] Execute(byte command, byte[] p)
        {
            switch (command)
            {
                // Most bytes of this short-state answer are fixed, while a real register reports
                // its current mode and other values that change; here only the two flag bytes
                // follow the paper, cover and drawer conditions.
                case 0x10:
                    // rolls present (bits 0, 1), check roll sensor (7), lever (9); cover (10), drawer (11)
                    ushort flags = (ushort)((PaperOut ? 0x0201 : 0x0283) | (CoverOpen ? 0x0400 : 0) | (DrawerOpen ? 0x0800 : 0));
                    return Answer(command, OperatorNumber, (byte)flags, (byte)(flags >> 8), 4, 0, 0, 0x9C, 0x8C, 0, 0, 0, 0, 0, 0);
                case 0x12:
                    PrintText(p.Skip(5), "bold");
                    return Answer(command, OperatorNumber);
                case 0x17:
                    PrintText(p.Skip(5), null);
                    return Answer(command, OperatorNumber);
                case 0x2F:
                    PrintText(p.Skip(6), p[5] == 1 ? null : "font " + p[5]);
                    return Answer(command, OperatorNumber);
                case 0x1E:
                    tables[TableKey(p)] = p.Skip(8).ToArray();
                    return Answer(command);
                case 0x1F:
                    byte[] value;
                    // A field never written reads as zeros, 40 bytes: as long as the longest field, so
                    // the reader of a numeric or text field of any size finds its bytes.
                    return Answer(command, tables.TryGetValue(TableKey(p), out value) ? value : new byte[40]);
                case 0x25:
                    Paper.Note(p[4] == 0 ? "cut (full)" : "cut (partial)");
                    return Answer(command, OperatorNumber);
                case 0x26:
                    int font = p[4] - 1;
                    if (font < 0 || font >= Fonts.GetLength(0))
                        return Refuse(command, 0x33);
                    return Answer(command, (byte)Fonts[font, 0], (byte)(Fonts[font, 0] >> 8), (byte)Fonts[font, 1], (byte)Fonts[font, 2], (byte)Fonts.GetLength(0));
                case 0x28:
                    KickDrawer(p[4] + 1, "by command 28h");
                    return Answer(command, OperatorNumber);
                case 0x29:
                    Paper.Note("feed {0} lines", p[5]);
                    return Answer(command, OperatorNumber);
                case 0xB0:
                    Paper.Note("continue printing");
                    return Answer(command, OperatorNumber);
                case 0xC0:
                    return Load(graphic, command, p[4], p.Skip(5), 200);
                case 0xC4:
                    return Load(extendedGraphic, command, p[4] | p[5] << 8, p.Skip(6), 1200);
                case 0xC1:
                    return PrintGraphic(graphic, command, p[4], p[5]);
                case 0xC3:
                    return PrintGraphic(extendedGraphic, command, (short)(p[4] | p[5] << 8), (short)(p[6] | p[7] << 8));
                case 0xC5:
                    int repeat = p[4] | p[5] << 8;
                    var row = p.Skip(6).ToArray();
                    Paper.Picture("graphic line x" + repeat, PrintLog.FromRaster(Enumerable.Repeat(row, repeat).SelectMany(x => x).ToArray(), row.Length, repeat, true));
                    return Answer(command, OperatorNumber);
                case 0xC2:
                    ulong number = p.Skip(4).Take(5).Select((x, i) => (ulong)x << (8 * i)).Aggregate(0UL, (x, y) => x | y);
                    Paper.Note("barcode EAN-13 {0}", Ean13(number.ToString("000000000000")));
                    return Answer(command, OperatorNumber);
                case 0xFC:
                    return Answer(command, new byte[] { 0, 0, 1, 0, 0, 0 }.Concat(Encoding.GetEncoding(1251).GetBytes("ШТРИХ-М-ФР-К")).ToArray());
                default:
                    return Refuse(command, 0x37);
            }
        }

        private byte[] Load(Dictionary<int, byte[]> memory, byte command, int line, IEnumerable<byte> data, int lastLine)
        {
            if (line < 1 || line > lastLine)
                return Refuse(command, 0x33);
            memory[line] = data.ToArray();
            return Answer(command, OperatorNumber);
        }

        private byte[] PrintGraphic(Dictionary<int, byte[]> memory, byte command, int first, int last)
        {
            byte[] empty = new byte[GraphicWidth], row;
            var data = Enumerable.Range(first, Math.Max(0, last - first + 1))
                .SelectMany(i => memory.TryGetValue(i, out row) ? row.Concat(empty).Take(GraphicWidth) : empty).ToArray();
            Paper.Picture(string.Format("graphic lines {0}-{1}", first, last), PrintLog.FromRaster(data, GraphicWidth, data.Length / GraphicWidth, true));
            return Answer(command, OperatorNumber);
        }

        private void PrintText(IEnumerable<byte> text, string modes)
        {
            Paper.Text(encoding.GetString(text.TakeWhile(x => x != 0).ToArray()), modes);
        }

        private static string TableKey(byte[] p)
        {
            return string.Format("{0}.{1}.{2}", p[4], p[5] | p[6] << 8, p[7]);
        }

        private static string Ean13(string twelveDigits)
        {
            int sum = twelveDigits.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum();
            return twelveDigits + (10 - sum % 10) % 10;
        }

        private static byte[] Answer(byte command, params byte[] data)
        {
            return new[] { command, (byte)0 }.Concat(data).ToArray();
        }

        private static byte[] Refuse(byte command, byte error)
        {
            return new[] { command, error };
        }
    }
}
