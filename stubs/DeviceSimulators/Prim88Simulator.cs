/*
 * Stands in for the PRIM-88 fiscal register, which the driver switches into printer mode. Frames
 * (fiscal mode): STX password distinctive-byte command(2 hex digits) {FS field} ETX BCC, BCC = sum
 * of the bytes from STX to ETX as the hex digits of its low and high byte. Answers: STX
 * distinctive-byte command FS permanent-status FS current-status FS result FS printing-device-status
 * {FS field} ETX BCC, the status fields as hex digits. Command 112 enters printer mode, where the
 * bytes are ESC/POS (printed like the ESC/POS printers), ENQ kicks the drawer and ESC ESC leaves
 * printer mode with a framed answer. "DLE 30h..35h" is answered in both modes with one status byte
 * that passes the driver's fixed-bit checks (30h: printer mode flag).
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    public class Prim88Simulator : EscPosSimulator
    {
        private const byte STX = 0x02, ETX = 0x03, ENQ = 0x05;

        private static readonly Dictionary<int, string[]> ExtraFields = new Dictionary<int, string[]>
        {
            { 69, new[] { "32", "32", "0000" } },
            { 77, new[] { "0000", "0000", "3400" } },
            { 149, new[] { "SIM 1.0", "BR9600", "01", "00", " ", "01", "00" } },
        };

        private bool printerMode;
        private bool sessionOpen;
        private byte distinctiveByte = 0x20;

        public Prim88Simulator() : base("PRIM88", CodePage.Prim88Kz)
        {
        }

        protected override void Handle(byte b)
        {
            if (!printerMode && b == STX)
                ReceiveFrame();
            else if (printerMode && b == ENQ)
            {
                FlushPending();
                KickDrawer(1, "by ENQ");
            }
            else
                base.Handle(b);
        }

        protected override int RealTimeStatus(int request)
        {
            switch (request)
            {
                case 0x30: return printerMode ? 0x36 : 0x76;
                case 0x31: return DrawerOpen ? 0x12 : 0x16;
                case 0x32: return 0x12 | (CoverOpen ? 0x04 : 0) | (PaperOut ? 0x20 : 0);
                case 0x33: return 0x12;
                case 0x34: return 0x12 | (PaperOut ? 0x60 : 0);
                case 0x35: return 0x16;
                default: return base.RealTimeStatus(request);
            }
        }

        protected override void HandleEsc(byte c)
        {
            if (c != 0x1B)
            {
                base.HandleEsc(c);
                return;
            }
            FlushPending();
            printerMode = false;
            Paper.Note("printer mode left");
            Answer(113);
        }

        private void ReceiveFrame()
        {
            var content = new List<byte>();
            for (byte b = Port.ReadByte(); b != ETX; b = Port.ReadByte())
                content.Add(b);
            Port.ReadBytes(4); // BCC
            int headerLength = content.IndexOf(0x1C) < 0 ? content.Count : content.IndexOf(0x1C);
            if (headerLength < 3)
                return;
            distinctiveByte = content[headerLength - 3];
            int command = System.Convert.ToInt32(Encoding.ASCII.GetString(content.Skip(headerLength - 2).Take(2).ToArray()), 16);
            if (command == 1)
                sessionOpen = true;
            if (command == 112)
            {
                printerMode = true;
                Paper.Note("printer mode entered");
            }
            Answer(command);
        }

        private void Answer(int command)
        {
            var fields = new List<string> { command.ToString("X2"), "88", sessionOpen ? "0001" : "0000", "0000", (DrawerOpen ? "12" : "16") + (0x12 | (CoverOpen ? 0x04 : 0) | (PaperOut ? 0x20 : 0)).ToString("X2") + "12" + (0x12 | (PaperOut ? 0x60 : 0)).ToString("X2") + "16" };
            string[] extra;
            if (ExtraFields.TryGetValue(command, out extra))
                fields.AddRange(extra);
            var frame = new List<byte> { STX, distinctiveByte };
            frame.AddRange(Encoding.ASCII.GetBytes(string.Join("\x1C", fields)));
            frame.Add(ETX);
            int bcc = frame.Aggregate(0, (sum, x) => sum + x);
            frame.AddRange(Encoding.ASCII.GetBytes(((byte)bcc).ToString("X2") + ((byte)(bcc >> 8)).ToString("X2")));
            Port.Write(frame.ToArray());
        }
    }
}
