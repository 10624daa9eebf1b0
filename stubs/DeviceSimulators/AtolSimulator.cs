/*
 * Stands in for the ATOL fiscal registers used as receipt printers (ATOL 77F, AURA-FR-01), ATOL
 * protocol v2. Link layer: ENQ -> ACK; the frame STX data ETX LRC (DLE before DLE/ETX in the data,
 * LRC = xor of the stuffed data and ETX) -> ACK; the host's EOT; then the answer the same way
 * (ENQ, host ACK, frame, host ACK, EOT). Data = password (2 bytes BCD), command, parameters; the
 * answer starts with 'U' and the error code, the state request 3Fh with 'D'. Commands: 3Fh state
 * (byte 9: paper present, drawer bit as each model reports it), 45h state code, 46h/50h table read/write
 * (table 2 row 1 holds the print settings), 91h registry 24 (chars and dots per line), 48h/56h
 * mode exit/enter, 4Ch print string (0x09 before each character = bold), 75h cut, 8Eh image from
 * host, 8Ah/8Bh/9Eh/8Dh image memory, 88h beep, C1h barcode, 80h drawer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    public class AtolSimulator : Simulator
    {
        private const byte STX = 0x02, ETX = 0x03, EOT = 0x04, ENQ = 0x05, ACK = 0x06, NAK = 0x15, DLE = 0x10;

        private readonly CodePage encoding = CodePage.Atol866Kz;
        private readonly Dictionary<string, byte[]> tables = new Dictionary<string, byte[]>();
        private readonly List<byte[]> imageRows = new List<byte[]>();
        private readonly Dictionary<int, byte[][]> images = new Dictionary<int, byte[][]>();
        private readonly byte[] lineRegistry;
        private readonly bool drawerBitMeansOpen;
        private byte mode;

        public AtolSimulator(string name) : base(name)
        {
            lineRegistry = new byte[] { 0x48, 0x05, 0x76 }; // 48 characters, 576 dots (80 mm paper)
            drawerBitMeansOpen = name == "AURAFR01"; // state bit 2: drawer open on the AURA-FR-01, closed on the 77F
            foreach (var field in new Dictionary<byte, byte> { { 19, 5 }, { 30, 1 }, { 32, 1 }, { 34, 1 }, { 51, 1 }, { 55, lineRegistry[0] }, { 56, 2 }, { 66, 0 }, { 67, 0 } })
                tables["2.1." + field.Key] = new[] { field.Value };
        }

        public override void Run()
        {
            while (true)
            {
                byte b = Port.ReadByte();
                if (b == ENQ)
                    Port.Write(ACK);
                else if (b == STX)
                    ReceiveFrame();
            }
        }

        private void ReceiveFrame()
        {
            var stuffed = new List<byte>();
            var data = new List<byte>();
            for (bool escaped = false; ; )
            {
                byte b = Port.ReadByte();
                if (!escaped && b == ETX)
                    break;
                stuffed.Add(b);
                if (!escaped && b == DLE)
                {
                    escaped = true;
                    continue;
                }
                data.Add(b);
                escaped = false;
            }
            if (Port.ReadByte() != stuffed.Aggregate(ETX, (x, y) => (byte)(x ^ y)) || data.Count < 3)
            {
                Port.Write(NAK);
                return;
            }

            Port.Write(ACK);
            WaitFor(EOT, 500);
            var answer = Execute(data[2], data.Skip(3).ToArray());
            for (int attempt = 0; attempt < 5; attempt++)
            {
                Port.Write(ENQ);
                if (WaitFor(ACK, 500))
                {
                    Port.Write(Frame(answer));
                    WaitFor(ACK, 500);
                    Port.Write(EOT);
                    return;
                }
            }
        }

        private bool WaitFor(byte expected, int timeoutMs)
        {
            for (int b = Port.Read(timeoutMs); b >= 0; b = Port.Read(timeoutMs))
                if (b == expected)
                    return true;
            return false;
        }

        private static byte[] Frame(byte[] answer)
        {
            var frame = new List<byte> { STX };
            foreach (byte b in answer)
            {
                if (b == ETX || b == DLE)
                    frame.Add(DLE);
                frame.Add(b);
            }
            frame.Add(ETX);
            frame.Add(frame.Skip(1).Aggregate((byte)0, (x, y) => (byte)(x ^ y)));
            return frame.ToArray();
        }

        private byte[] Execute(byte command, byte[] p)
        {
            byte[] value;
            switch (command)
            {
                case 0x3F:
                    var now = DateTime.Now;
                    byte flags = (byte)((PaperOut ? 0 : 0x08) | (DrawerOpen == drawerBitMeansOpen ? 0x04 : 0) | (CoverOpen ? 0x20 : 0));
                    return new byte[] { (byte)'D', 1, 1, Bcd(now.Year % 100), Bcd(now.Month), Bcd(now.Day), Bcd(now.Hour), Bcd(now.Minute), Bcd(now.Second), flags,
                        0, 0, 0, 1, 67, 3, 0, mode, 0, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 2, 1 };
                case 0x45:
                    return new byte[] { (byte)'U', mode, (byte)(PaperOut ? 0x01 : 0) };
                case 0x46:
                    return Ok(tables.TryGetValue(TableKey(p), out value) ? value : new byte[1]);
                case 0x50:
                    tables[TableKey(p)] = p.Skip(4).ToArray();
                    return Ok(0);
                case 0x91:
                    return p[0] == 24 ? Ok(lineRegistry) : Ok(0);
                case 0x48:
                    mode = 0;
                    return Ok(0);
                case 0x56:
                    mode = p[0];
                    return Ok(0);
                case 0x4C:
                    bool bold = p.Length > 0 && p.Length % 2 == 0 && p.Where((x, i) => i % 2 == 0).All(x => x == 0x09);
                    Paper.Text(encoding.GetString(bold ? p.Where((x, i) => i % 2 == 1).ToArray() : p), bold ? "bold" : null);
                    return Ok(0);
                case 0x75:
                    Paper.Note(p[0] == 0 ? "cut (full)" : "cut (partial)");
                    return Ok(0);
                case 0x8E:
                    int repeat = p[1] << 8 | p[2], shift = p[3] << 8 | p[4];
                    var row = p.Skip(5).ToArray();
                    if (row.All(x => x == 0))
                        Paper.Note("feed {0} dots", repeat);
                    else
                        Paper.Picture("image from host", Shifted(Enumerable.Repeat(row, repeat), shift));
                    return Ok(0);
                case 0x8B:
                    imageRows.Add(p);
                    return Ok(0);
                case 0x9E:
                    int number = images.Count + 1;
                    images[number] = imageRows.ToArray();
                    imageRows.Clear();
                    return Ok((byte)number);
                case 0x8A:
                    images.Remove(p[0]);
                    return Ok(0);
                case 0x8D:
                    byte[][] stored;
                    if (images.TryGetValue(p[1], out stored))
                        Paper.Picture("image " + p[1], Shifted(stored, p[2] | p[3] << 8));
                    return Ok(0);
                case 0x88:
                    Paper.Note("beep");
                    return Ok(0);
                case 0xC1:
                    Paper.Note("barcode EAN-13 {0}", Encoding.ASCII.GetString(p.Skip(14).ToArray()));
                    return Ok(0);
                case 0x80:
                    KickDrawer(1, "by command 80h");
                    return Ok(0);
                default:
                    return new byte[] { (byte)'U', 0x01, 0 };
            }
        }

        private static bool[][] Shifted(IEnumerable<byte[]> rows, int shift)
        {
            return rows.Select(r => new bool[shift].Concat(PrintLog.FromRaster(r, r.Length, 1)[0]).ToArray()).ToArray();
        }

        private static string TableKey(byte[] p)
        {
            return string.Format("{0}.{1}.{2}", p[0], p[1] << 8 | p[2], p[3]);
        }

        private static byte Bcd(int value)
        {
            return (byte)(value / 10 << 4 | value % 10);
        }

        private static byte[] Ok(params byte[] data)
        {
            return new byte[] { (byte)'U', 0 }.Concat(data).ToArray();
        }
    }
}
