/*
 * Stands in for the ESC/POS receipt printers (Epson TM-T88IV, Citizen CT-S310II, Senor GTP-180,
 * Bixolon SRP-350III, Birch BP-T3B, PIRIT in printer mode, Rongta RP328, NCR 7197, MEBIUS 3K).
 * Every model answers "DLE EOT n" with one status byte that passes the drivers' bit masks (bits 1
 * and 4 fixed on, bit 2 of the printer status = drawer closed), NCR's "ESC u"/"ESC v" with a
 * status byte, Rongta's "GS ( H" process-ID request with its "7 \" d1..d4 NUL" reply, and the
 * MEBIUS extended frame "1B 80 len 00 cmd ..." for the firmware information (cmd 99). The rest is
 * printed: text in the model's code page with its print modes, barcodes, QR codes (GS ( k, the
 * Birch short form GS ( k 30h fn, Senor ESC Z), raster and bit images, feeds, cuts, drawer
 * pulses. The models differ only in their code page (PRIM88 and TG2480H extend this class).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    /// <summary>
    /// Reads the host's byte stream one command at a time and turns it into entries on Paper.
    /// Printable bytes collect in a line buffer, together with the print modes in force at its
    /// first character. That line is written out before any note or picture, so the log keeps the
    /// order of the stream. Status requests (DLE EOT, ESC u/v, GS ( H and the extended ESC 80h
    /// frame) are answered on Port at once. Most other commands only have their parameters read,
    /// which keeps the stream aligned.
    /// </summary>
    public class EscPosSimulator : Simulator
    {
        protected const byte DLE = 0x10, ESC = 0x1B, GS = 0x1D, FS = 0x1C, US = 0x1F;

        private readonly CodePage encoding;
        private readonly List<byte> line = new List<byte>();
        private string lineModes;

        private byte printModes;   // ESC ! bits: 0 font B, 3 bold, 4 double height, 5 double width, 7 underline
        private byte characterSize; // GS ! (width in the high nibble, height in the low one)
        private bool bold, underline, italic, doubleWide;
        private int justification;
        private byte qrModel = 50, qrModule = 3, qrEcc = 48, twoDType = 2;
        private byte[] qrData = new byte[0];

        public EscPosSimulator(string name, CodePage codePage) : base(name)
        {
            encoding = codePage;
        }

        public override void Run()
        {
            while (true)
                Handle(Port.ReadByte());
        }

        protected virtual void Handle(byte b)
        {
            switch (b)
            {
                case 0x0A:
                    if (line.Count > 0 || !Paper.PictureOpen)
                        PrintLine();
                    break;
                case 0x12:
                case 0x13:
                    doubleWide = b == 0x12; // NCR, PIRIT: DC2 double wide, DC3 single wide
                    break;
                case 0x0D:
                case 0x17:
                    if (line.Count > 0)
                        PrintLine();
                    break;
                case 0x09:
                    do line.Add((byte)' '); while (line.Count % 8 != 0);
                    break;
                case DLE:
                    HandleDle();
                    break;
                case 0x14:
                    Note("feed {0} lines", Port.ReadByte());
                    break;
                case 0x15:
                    Note("feed {0} dots", Port.ReadByte());
                    break;
                case 0x16:
                    Port.ReadByte();
                    break;
                case ESC:
                    HandleEsc(Port.ReadByte());
                    break;
                case GS:
                    HandleGs(Port.ReadByte());
                    break;
                case FS:
                    HandleFs(Port.ReadByte());
                    break;
                case US:
                    byte u = Port.ReadByte();
                    if (u == 0x03)
                        Port.ReadBytes(2);
                    else if (u == 0x05)
                        Port.ReadByte();
                    else if (u == (byte)'t')
                        Note("test form");
                    break;
                default:
                    if (b >= 0x20)
                    {
                        if (line.Count == 0)
                            lineModes = Modes();
                        line.Add(b);
                    }
                    break;
            }
        }

        private void HandleDle()
        {
            int next = Port.Read(200);
            int reply = next < 0 ? -1 : RealTimeStatus(next);
            if (reply >= 0)
                Port.Write((byte)reply);
            else
            {
                Port.PushBack(next); // DLE alone: clear the print buffer
                line.Clear();
            }
        }

        /// <summary> Byte answered to DLE followed by <paramref name="request"/>, or -1 when it is no status request. </summary>
        protected virtual int RealTimeStatus(int request)
        {
            if (request != 0x04)
                return -1;

            switch (Port.ReadByte())
            {
                case 1: return 0x12 | (DrawerOpen ? 0 : 0x04) | (PaperOut || CoverOpen ? 0x08 : 0); // drawer closed, offline
                case 2: return 0x12 | (CoverOpen ? 0x04 : 0) | (PaperOut ? 0x20 : 0);                // cover, stopped by paper end
                case 4: return 0x12 | (PaperNearEnd ? 0x0C : 0) | (PaperOut ? 0x60 : 0);             // paper near-end, end sensors
                default: return 0x12;
            }
        }

        protected virtual void HandleEsc(byte c)
        {
            switch ((char)c)
            {
                case '@':
                    line.Clear();
                    printModes = characterSize = 0;
                    bold = underline = italic = doubleWide = false;
                    justification = 0;
                    break;
                case 'i':
                    Note("cut (full)");
                    break;
                case 'm':
                    Note("cut (partial)");
                    break;
                case '\x07':
                case '\x1e':
                    Note("beep");
                    break;
                case 'B':
                    Port.ReadBytes(2);
                    Note("beep");
                    break;
                case '!':
                    printModes = Port.ReadByte();
                    break;
                case 'E':
                    bold = (Port.ReadByte() & 1) != 0;
                    break;
                case '-':
                    underline = (Port.ReadByte() & 3) != 0;
                    break;
                case 'I':
                    italic = (Port.ReadByte() & 1) != 0;
                    break;
                case 'a':
                    justification = Port.ReadByte() % 48;
                    break;
                case 'J':
                    Note("feed {0} dots", Port.ReadByte());
                    break;
                case 'd':
                    Note("feed {0} lines", Port.ReadByte());
                    break;
                case 'p':
                    var pulse = Port.ReadBytes(3);
                    FlushPending();
                    KickDrawer(pulse[0] % 48 + 1, string.Format("{0}/{1} ms", pulse[1] * 2, pulse[2] * 2));
                    break;
                case 'u':
                    Port.ReadByte();
                    // The parameter is ignored and the answer is always 0x03, whatever DrawerOpen
                    // says; an Epson ESC/POS printer answers ESC u with the level of the drawer
                    // kick-out connector in bit 0.
                    Port.Write(0x03);
                    break;
                case 'v':
                    Port.Write((byte)((CoverOpen ? 0x02 : 0) | (PaperOut ? 0x04 : 0)));
                    break;
                case '*':
                    byte m = Port.ReadByte();
                    int columns = ReadUInt16();
                    int perColumn = m >= 32 ? 3 : 1;
                    Picture("bit image", PrintLog.FromColumns(Port.ReadBytes(columns * perColumn), perColumn));
                    break;
                case 'K':
                case 'Y':
                    Picture("bit image", PrintLog.FromColumns(Port.ReadBytes(ReadUInt16()), 1));
                    break;
                case '.':
                    byte mode = Port.ReadByte();
                    Picture("bit image", PrintLog.FromColumns(Port.ReadBytes(ReadUInt16()), mode >= 32 ? 3 : 1));
                    break;
                case 'Z':
                    var p = Port.ReadBytes(3);
                    PrintTwoDCode(twoDType == 2 ? "QR code" : "2D code type " + twoDType, Port.ReadBytes(ReadUInt16()),
                        string.Format("version {0}, ECC {1}, module {2}", p[0], "LMQH".IndexOf((char)p[1]) >= 0 ? ((char)p[1]).ToString() : p[1].ToString(), p[2]));
                    break;
                case '$':
                    Port.ReadBytes(2);
                    break;
                case 'c':
                    byte sensor = Port.ReadByte();
                    if (sensor >= (byte)'3' && sensor <= (byte)'5')
                        Port.ReadByte(); // NCR: ESC c 3/4/5 n
                    break;
                case '\x80':
                    HandleExtendedFrame();
                    break;
                case '2':
                case 'S':
                    break;
                case '\x10':
                    line.Clear(); // ESC DLE: clear the print buffer
                    break;
                default:
                    // Any ESC command not listed is taken to carry exactly one parameter byte,
                    // which is discarded; in ESC/POS the count differs from command to command,
                    // for example ESC D takes a NUL-terminated list of tab positions.
                    Port.ReadByte(); // ' ', '3', 'G', 'M', 'R', 'U', 'V', 't', '{', 0x14, 0x16 ...: one parameter
                    break;
            }
        }

        protected virtual void HandleFs(byte c)
        {
            if (c == (byte)'p')
                Note("NV image {0}", Port.ReadBytes(2)[0]);
        }

        protected virtual void HandleGs(byte c)
        {
            switch ((char)c)
            {
                case '!':
                    characterSize = Port.ReadByte();
                    break;
                case 'V':
                    byte m = Port.ReadByte();
                    // For m 65 and 66 the feed amount n is read and not acted on, and the note is
                    // the same as without it; an ESC/POS printer feeds the paper by n units before
                    // cutting.
                    if (m >= 0x40)
                        Port.ReadByte();
                    Note(m == 1 || m == 49 || m == 66 ? "cut (partial)" : "cut (full)");
                    break;
                case 'k':
                    PrintBarcode();
                    break;
                case '(':
                    byte function = Port.ReadByte();
                    var size = Port.ReadBytes(2);
                    if (function == (byte)'k' && size[0] == 0x30 && size[1] >= 0x67)
                    {
                        HandleShortQrFunction(size[1]);
                        break;
                    }
                    var data = Port.ReadBytes(size[0] | size[1] << 8);
                    if (function == (byte)'k')
                        HandleQrFunction(data);
                    else if (function == (byte)'H' && data.Length == 6 && data[0] == 0x30)
                        Port.Write(new byte[] { 0x37, 0x22 }.Concat(data.Skip(2)).Concat(new byte[] { 0 }).ToArray());
                    break;
                case 'v':
                    Port.ReadBytes(2); // '0' m
                    int width = ReadUInt16(), height = ReadUInt16();
                    Picture("raster image", PrintLog.FromRaster(Port.ReadBytes(width * height), width, height));
                    break;
                case 'Z':
                    twoDType = Port.ReadByte();
                    break;
                case 'L':
                case 'W':
                case 'P':
                    Port.ReadBytes(2);
                    break;
                default:
                    Port.ReadByte(); // 'B', 'H', 'f', 'h', 'w', 'x', 'b', 'a', 'r' ...: one parameter
                    break;
            }
        }

        private void PrintBarcode()
        {
            byte m = Port.ReadByte();
            var data = new List<byte>();
            if (m <= 6)
                for (byte b = Port.ReadByte(); b != 0; b = Port.ReadByte())
                    data.Add(b);
            else
                data.AddRange(Port.ReadBytes(Port.ReadByte()));

            string[] names = { "UPC-A", "UPC-E", "EAN-13", "EAN-8", "CODE39", "ITF", "CODABAR", "CODE93", "CODE128" };
            int type = m <= 6 ? m : m - 65;
            Note("barcode {0} {1}", type >= 0 && type < names.Length ? names[type] : "type " + m, Encoding.ASCII.GetString(data.ToArray()));
        }

        private void HandleQrFunction(byte[] data)
        {
            if (data.Length < 3)
                return;
            switch (data[1])
            {
                case 65: qrModel = data[2]; break;
                case 67: qrModule = data[2]; break;
                case 69: qrEcc = data[2]; break;
                case 80: qrData = data.Skip(3).ToArray(); break;
                case 81:
                    PrintTwoDCode("QR code", qrData, string.Format("model {0}, module {1}, ECC {2}",
                        qrModel % 48, qrModule, qrEcc >= 48 && qrEcc <= 51 ? "LMQH"[qrEcc - 48].ToString() : qrEcc.ToString()));
                    break;
            }
        }

        /// <summary> Birch: GS ( k 30h fn, with fn 67h module, 69h ECC (one parameter each), 80h nL nH data, 81h print. </summary>
        private void HandleShortQrFunction(byte function)
        {
            switch (function)
            {
                case 0x67: HandleQrFunction(new byte[] { 49, 67, Port.ReadByte() }); break;
                case 0x69: HandleQrFunction(new byte[] { 49, 69, Port.ReadByte() }); break;
                case 0x80: HandleQrFunction(new byte[] { 49, 80, 48 }.Concat(Port.ReadBytes(ReadUInt16())).ToArray()); break;
                case 0x81: HandleQrFunction(new byte[] { 49, 81, 48 }); break;
            }
        }

        private void PrintTwoDCode(string kind, byte[] data, string parameters)
        {
            Note("{0} \"{1}\" ({2})", kind, encoding.GetString(data), parameters);
        }

        /// <summary> MEBIUS: 1B 80 len(2) 00 cmd password user crc; only cmd 99 (firmware) is known. </summary>
        private void HandleExtendedFrame()
        {
            var length = Port.ReadBytes(2);
            int total = length[0] | length[1] << 8;
            if (total < 6 || total > 512)
                total = length[1] | length[0] << 8;
            var rest = Port.ReadBytes(total - 4);
            if (rest[1] != 99)
            {
                Port.Write(0x24);
                return;
            }

            var firmware = (Environment.GetEnvironmentVariable("MEBIUS3K_FIRMWARE") ?? "V 4.12.0|Oct  3 2014").Split('|');
            var version = Encoding.ASCII.GetBytes(firmware[0].PadRight(8).Substring(0, 8));
            var date = Encoding.ASCII.GetBytes(firmware[1].PadRight(11).Substring(0, 11)).Select(x => (byte)(x ^ version[2]));
            var info = date.Concat(version).ToArray();
            var reply = new List<byte> { 0, (byte)info.Length, (byte)(info.Length >> 8) };
            reply.AddRange(info);
            reply.Add((byte)info.Aggregate(0, (sum, x) => sum + x));
            reply.Add(0);
            Port.Write(reply.ToArray());
        }

        protected int ReadUInt16()
        {
            var bytes = Port.ReadBytes(2);
            return bytes[0] | bytes[1] << 8;
        }

        private string Modes()
        {
            var modes = new List<string>();
            if ((printModes & 0x01) != 0) modes.Add("font B");
            if (bold || (printModes & 0x08) != 0) modes.Add("bold");
            if ((printModes & 0x10) != 0 || (characterSize & 0x0F) != 0) modes.Add("double height");
            if (doubleWide || (printModes & 0x20) != 0 || (characterSize & 0xF0) != 0) modes.Add("double width");
            if (underline || (printModes & 0x80) != 0) modes.Add("underline");
            if (italic) modes.Add("italic");
            if (justification == 1) modes.Add("centered");
            if (justification == 2) modes.Add("right");
            return string.Join(", ", modes);
        }

        private void PrintLine()
        {
            Paper.Text(encoding.GetString(line.ToArray()), line.Count == 0 ? "" : lineModes);
            line.Clear();
        }

        protected void Note(string format, params object[] args)
        {
            FlushPending();
            Paper.Note(format, args);
        }

        private void Picture(string caption, bool[][] rows)
        {
            FlushPending();
            Paper.Picture(caption, rows);
        }

        protected void FlushPending()
        {
            if (line.Count > 0)
                PrintLine();
        }
    }
}
