// Stand-in for Microsoft.PointOfService.PosPrinter: a receipt station that appends what it prints to a text file.
// Text goes as given, its "ESC |" sequences as <code> marks ("ESC | n lF" as n line feeds), cuts and bitmaps as notes.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.PointOfService
{
    public class PosPrinter : PosCommon
    {
        readonly string outputPath;
        bool opened;
        bool enabled;

        internal PosPrinter(string outputPath)
        {
            this.outputPath = outputPath;
            // These are fixed figures in this stub, while a real PosPrinter reports its device's
            // values.
            RecLineChars = 42;
            RecLineWidth = 512;
            RecLineHeight = 24;
            FontTypefaceList = new[] { "Font A", "Font B" };
        }

        public ControlState State
        {
            get { return opened ? ControlState.Idle : ControlState.Closed; }
        }

        public PowerState PowerState
        {
            get { return opened ? PowerState.Online : PowerState.Unknown; }
        }

        public bool Claimed { get; private set; }

        public bool DeviceEnabled
        {
            get { return enabled; }
            set
            {
                if (!Claimed) { throw new PosControlException("Device is not claimed", ErrorCode.Closed); }
                enabled = value;
            }
        }

        public MapMode MapMode { get; set; }

        public bool AsyncMode { get; set; }

        public int RecLineChars { get; private set; }

        public int RecLineWidth { get; private set; }

        public int RecLineHeight { get; private set; }

        public string[] FontTypefaceList { get; private set; }

        public bool CapRecNearEndSensor { get { return true; } }

        public bool CapRecEmptySensor { get { return true; } }

        public bool CapCoverSensor { get { return true; } }

        public bool CapRecBold { get { return true; } }

        public bool CapRecItalic { get { return true; } }

        public bool CapRecPaperCut { get { return true; } }

        public bool CapRecBitmap { get { return true; } }

        /// <summary>
        /// These sensors read fixed values here, not the device's state.
        /// </summary>
        public bool RecNearEnd { get { return false; } }

        public bool RecEmpty { get { return false; } }

        public bool CoverOpen { get { return false; } }

        public void Open()
        {
            opened = true;
        }

        /// <summary>
        /// The timeout is ignored and the claim succeeds whenever the printer is open, whereas POS
        /// for .NET can fail when another application holds the device.
        /// </summary>
        public void Claim(int timeout)
        {
            AssertOpened();
            Claimed = true;
        }

        public void Release()
        {
            Claimed = false;
            enabled = false;
        }

        public void Close()
        {
            Release();
            opened = false;
        }

        /// <summary>
        /// This stub always returns "OK", while the real call runs the service object's check and
        /// returns its text.
        /// </summary>
        public string CheckHealth(HealthCheckLevel level)
        {
            AssertEnabled();
            return "OK";
        }

        public void PrintNormal(PrinterStation station, string data)
        {
            AssertEnabled();
            Append(Regex.Replace(data, @"\x1B\|(\d*)([A-Za-z]+)", x => x.Groups[2].Value == "lF"
                ? new string('\n', x.Groups[1].Value.Length > 0 ? int.Parse(x.Groups[1].Value) : 1)
                : "<" + x.Groups[1].Value + x.Groups[2].Value + ">"));
        }

        public void CutPaper(int percentage)
        {
            AssertEnabled();
            Append(string.Format("[CUT {0}%]\n", percentage));
        }

        public void PrintBitmap(PrinterStation station, string fileName, int width, int alignment)
        {
            AssertEnabled();
            if (!File.Exists(fileName)) { throw new PosControlException("Bitmap file not found: " + fileName, ErrorCode.Illegal); }
            Append(string.Format("[BITMAP {0} width={1} alignment={2}]\n", fileName, width, alignment));
        }

        void AssertOpened()
        {
            if (!opened) { throw new PosControlException("Device is closed", ErrorCode.Closed); }
        }

        void AssertEnabled()
        {
            AssertOpened();
            if (!enabled) { throw new PosControlException("Device is disabled", ErrorCode.Disabled); }
        }

        void Append(string text)
        {
            File.AppendAllText(outputPath, text, Encoding.UTF8);
        }
    }
}
