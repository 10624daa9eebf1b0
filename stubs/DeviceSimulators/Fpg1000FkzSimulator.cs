/*
 * Stands in for the FPG-1000 FKZ fiscal register used as receipt printer. Frames from the host:
 * 01 LEN SEQ CMD fields 05 BCC 03, fields separated by 09, bytes below 20h sent as 10h + (40h + b),
 * LEN = 33 + bytes from SEQ to 05, BCC = sum from LEN to 05 as four hex digits, each + 30h.
 * Answers: 01 LEN SEQ CMD "P\t" fields 04 status(8 bytes, bit 7 always set) 05 BCC 03, or
 * "F\t" code message when it refuses. Keeps the settings the driver reads and writes (0xFF) with
 * an online, closed-day state, keeps a non-fiscal receipt open (0x26/0x27) and prints into it
 * (0x2A; refused with -111016 when no receipt is open), feeds (0x2C), cuts (0x2E, by the setting
 * PaperCuttingType), opens the drawer (0x6A) and prints the BMP uploaded with 0xCB
 * START/base64/STOPP/UPDATE (0x7F).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    /// <summary>
    /// Reads frames that begin with 01h and takes LEN, SEQ, CMD and the data bytes from each. The
    /// four BCC bytes and the closing 03h are read and discarded. The data is split into
    /// 09h-separated fields, undoing the 10h escape, and the command and fields go to Execute. Its
    /// answer string is framed back with the same SEQ and CMD, eight status bytes carrying the
    /// cover, open-receipt and paper-out bits, and a freshly computed BCC. The settings table, the
    /// open-receipt flag and the uploaded BMP last from frame to frame, while printing, cutting and
    /// the drawer only add entries to Paper.
    /// </summary>
    public class Fpg1000FkzSimulator : Simulator
    {
        private readonly Encoding encoding = Encoding.GetEncoding(1251);
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Fiscalized", "1" }, { "DFR_needed", "0" }, { "DtDateOfflineBeg", "00-00-00 00:00:00" }, { "DtDateOfflineEnd", "00-00-00 00:00:00" },
            { "PrintColumns", "48" }, { "CondensedPrint", "0" }, { "PaperCuttingType", "1" }, { "AutoPaperCutting", "1" }, { "FpComBaudRate", "9600" },
        };
        private readonly MemoryStream upload = new MemoryStream();
        private byte[] bufferBmp = new byte[0];
        private bool receiptOpen;

        public Fpg1000FkzSimulator() : base("FPG1000FKZ")
        {
        }

        public override void Run()
        {
            while (true)
            {
                if (Port.ReadByte() != 0x01)
                    continue;
                byte length = Port.ReadByte();
                var body = new[] { length }.Concat(Port.ReadBytes(length - 33)).ToArray();
                Port.ReadBytes(4); // BCC
                Port.ReadByte();   // 03
                var fields = Fields(body.Skip(3).Take(body.Length - 4)).ToList();
                string answer = Execute(body[2], fields);
                var data = new List<byte> { body[1], body[2] };
                data.AddRange(encoding.GetBytes(answer));
                data.Add(0x04);
                data.AddRange(new byte[] { (byte)(CoverOpen ? 0xC0 : 0x80), 0x80, (byte)(0x80 | (receiptOpen ? 0x20 : 0) | (PaperOut ? 0x01 : 0)), 0x80, 0x86, 0x9A, 0x80, 0x80 });
                data.Add(0x05);
                data.Insert(0, (byte)(data.Count + 33));
                var frame = new List<byte> { 0x01 };
                frame.AddRange(data);
                frame.AddRange(data.Aggregate(0, (sum, x) => sum + x).ToString("X4").Select(c => (byte)(Convert.ToByte(c.ToString(), 16) + 0x30)));
                frame.Add(0x03);
                Port.Write(frame.ToArray());
            }
        }

        private IEnumerable<string> Fields(IEnumerable<byte> raw)
        {
            var field = new List<byte>();
            bool escaped = false;
            foreach (byte b in raw)
            {
                if (escaped)
                {
                    field.Add((byte)(b - 0x40));
                    escaped = false;
                }
                else if (b == 0x10)
                    escaped = true;
                else if (b == 0x09)
                {
                    yield return encoding.GetString(field.ToArray());
                    field.Clear();
                }
                else
                    field.Add(b);
            }
            if (field.Count > 0)
                yield return encoding.GetString(field.ToArray());
        }

        private string Execute(byte command, List<string> f)
        {
            switch (command)
            {
                case 0x4A:
                case 0x50:
                    return "P\t";
                case 0x5A:
                    return f.FirstOrDefault() == "#"
                        ? "P\tFPG\tKZ\tFPG-1000 FKZ\t398\t1\t0\t1\tSIM00001\t1.0\t1.0\t"
                        : "P\tFPG-1000 FKZ\t1.0\t01-01-20\t12:00\t0000\t0\tSIM00001\t";
                case 0xFF:
                    string key = f[0] + (f.Count > 1 && f[1] != "0" ? "[" + f[1] + "]" : "");
                    if (f.Count > 2 && f[2].Length > 0)
                    {
                        settings[key] = f[2];
                        return "P\t";
                    }
                    string value;
                    return "P\t" + (settings.TryGetValue(key, out value) ? value : "0") + "\t";
                case 0x26:
                    receiptOpen = true;
                    Paper.Note("non-fiscal receipt opened");
                    return "P\t";
                case 0x27:
                    receiptOpen = false;
                    Paper.Note("non-fiscal receipt closed");
                    return "P\t";
                case 0x2A:
                    if (!receiptOpen)
                        return "F\t-111016\tNon-fiscal receipt is closed\t";
                    var modes = new[] { "bold", "italic", "double height", "underline" }.Where((m, i) => f.Count > i + 1 && f[i + 1] == "1").ToList();
                    if (f.Count > 5 && f[5] != "0")
                        modes.Add(f[5] == "1" ? "centered" : "right");
                    Paper.Text(f[0], string.Join(", ", modes));
                    return "P\t";
                case 0x2C:
                    Paper.Note("feed {0} lines", f.FirstOrDefault());
                    return "P\t";
                case 0x2E:
                    Paper.Note(settings["PaperCuttingType"] == "1" ? "cut (full)" : "cut (partial)");
                    return "P\t";
                case 0x6A:
                    KickDrawer(1, (f.FirstOrDefault() ?? "?") + " ms");
                    return "P\t";
                case 0xCB:
                    Upload(f.FirstOrDefault() ?? "");
                    return "P\t";
                case 0x7F:
                    if (f.FirstOrDefault() == "0")
                        PrintBmp(bufferBmp);
                    return "P\t";
                default:
                    return "P\t0\t";
            }
        }

        private void Upload(string part)
        {
            switch (part)
            {
                case "START":
                    upload.SetLength(0);
                    break;
                case "STOPP":
                    break;
                case "UPDATE":
                    bufferBmp = upload.ToArray();
                    break;
                default:
                    var chunk = Convert.FromBase64String(part);
                    upload.Write(chunk, 0, chunk.Length);
                    break;
            }
        }

        /// <summary> Draws an uncompressed 1-bit BMP; the palette says which bit value is black. </summary>
        private void PrintBmp(byte[] bmp)
        {
            if (bmp.Length < 62 || bmp[0] != 'B' || BitConverter.ToUInt16(bmp, 28) != 1)
            {
                Paper.Note("image ({0} bytes, not a 1-bit BMP)", bmp.Length);
                return;
            }
            int offset = BitConverter.ToInt32(bmp, 10), width = BitConverter.ToInt32(bmp, 18), height = BitConverter.ToInt32(bmp, 22);
            int palette = 14 + BitConverter.ToInt32(bmp, 14), stride = (width + 31) / 32 * 4;
            bool zeroIsBlack = bmp[palette] + bmp[palette + 1] + bmp[palette + 2] < 384;
            var rows = new bool[Math.Abs(height)][];
            for (int y = 0; y < rows.Length; y++)
            {
                int start = offset + (height > 0 ? rows.Length - 1 - y : y) * stride;
                rows[y] = Enumerable.Range(0, width).Select(x => ((bmp[start + x / 8] >> (7 - x % 8) & 1) == 0) == zeroIsBlack).ToArray();
            }
            Paper.Picture("image BUFFER.BMP", rows);
        }
    }
}
