/*
 * Drives a receipt printer by turning each public call into a short escape-sequence byte command
 * and passing it to the protocol object supplied at construction. Every send, query and status
 * request goes through one of three private helpers, which first reconnect the protocol if it
 * reports no connection. The driver records which character code table it last selected or reset
 * to. Text given to Buffer(string) is encoded with the encoding for that table, and encodings are
 * built on first use and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Encodings;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328 {
    public class RongtaRP328DeviceDriver : ASCII {
        /// <summary>
        /// The code table starts at Default, which matches what InitializePrinter resets it to.
        /// </summary>
        public RongtaRP328DeviceDriver(RongtaRP328ProtocolImplementation protocolImplementation) {
            ProtocolImplementation = protocolImplementation;
            CurrentCodeTable = RongtaRP328CharacterCodeTable.Default;
        }

        public void PrintAndLineFeed() {
            SendCommand(0x0A);
        }

        public void PrintAndFeedNDotRows(byte n) {
            SendCommand(0x1B, (byte)'J', n);
        }

        public void PrintAndFeedNLines(byte n) {
            SendCommand(0x1B, (byte)'d', n);
        }

        public void SetLineSpacing(byte n) {
            SendCommand(0x1B, (byte)'3', n);
        }

        public void SelectJustification(RongtaRP328Justification justification) {
            var n = (byte)justification;

            SendCommand(0x1B, (byte)'a', n);
        }

        /// <summary>
        /// The 16-bit value is sent as a low byte then a high byte, so 300 goes out as 44 and 1.
        /// </summary>
        public void SetLeftMargin(ushort n) {
            byte low = (byte)(n % 256);
            byte high = (byte)(n / 256);

            SendCommand(0x1D, (byte)'L', low, high);
        }

        public void SetPrintingAreaWidth(ushort n) {
            byte low = (byte)(n % 256);
            byte high = (byte)(n / 256);

            SendCommand(0x1D, (byte)'W', low, high);
        }

        public void SelectPrintModes(RongtaRP328Font characterFont = RongtaRP328Font.Default, bool emphasized = false, bool doubleHigh = false, bool doubleWide = false, bool underlined = false) {
            // Bit positions 0, 3, 4, 5 and 7 carry font B, emphasized, double high, double wide
            // and underlined, and positions 1, 2 and 6 stay false. How the array becomes a byte is
            // left to the ToByte helper.
            var modes = new BitArray(new bool[] { characterFont == RongtaRP328Font.B, false, false, emphasized, doubleHigh, doubleWide, false, underlined }).ToByte();

            SendCommand(0x1B, (byte)'!', modes);
        }

        public void SelectCharacterFont(RongtaRP328Font characterFont) {
            byte n = (byte)characterFont;

            SendCommand(0x1B, (byte)'M', n);
        }

        public void SetRightSideCharacterSpacing(byte n) {
            SendCommand(0x1B, (byte)' ', n);
        }

        public void SelectInternationalCharacterSet(RongtaRP328CharacterSet characterSet) {
            byte n = (byte)characterSet;

            SendCommand(0x1B, (byte)'R', n);
        }

        public void SelectCharacterCodeTable(RongtaRP328CharacterCodeTable characterCodeTable) {
            byte n = (byte)characterCodeTable;

            // The tracked table changes only after the command has been sent, so a failed send
            // keeps the old encoding for later Buffer(string) calls.
            SendCommand(0x1B, (byte)'t', n);
            
            CurrentCodeTable = characterCodeTable;
        }

        /// <summary>
        /// Width and height are ints, but only their low 16 bits reach the printer. For example, a
        /// width of 384 is sent as 128 and 1.
        /// </summary>
        public void PrintRasterBitImage(RongtaRP328RasterBitImageMode imageMode, int width, int height, params byte[] graphicData) {
            // Anti - Gedunkiwanie
            for (var i = 0; i < graphicData.Length; i++) {
                // This rewrites the caller's array in place, so a buffer passed in directly comes
                // back with every 16 replaced by 8.
                if (graphicData[i] == 16) {
                    graphicData[i] = 8;
                }
            }
            // Anti - Gedunkiwanie

            var m = (byte)imageMode;
            byte xl = (byte)(width % 256);
            byte xh = (byte)(width / 256);

            byte yl = (byte)(height % 256);
            byte yh = (byte)(height / 256);

            // The command is an eight-byte header followed by the image bytes, sent as one
            // command.
            SendCommand(new byte[]{ 0x1D, (byte)'v', (byte)'0', m, xl, xh, yl, yh }.Concat(graphicData).ToArray());
        }

        public void InitializePrinter() {
            SendCommand(0x1B, (byte)'@');

            // Brings the tracked table back in line with the reset, so later text is encoded with
            // the Default encoding again.
            CurrentCodeTable = RongtaRP328CharacterCodeTable.Default;
        }

        public T RealTimeStatusTransmission<T>()
            where T : IRongtaRP328RealTimeStatus {
            // ProvideFor<T> chooses the status request. The interpreted result is cast through
            // object, so if it is not a T the call fails with an InvalidCastException.
            return (T)(object)RealTimeStatusTransmission(RongtaRP328RealTimeStatusType.ProvideFor<T>());
        }

        public IRongtaRP328RealTimeStatus RealTimeStatusTransmission(RongtaRP328RealTimeStatusType statusType) {
            byte n = (byte)statusType;

            // The raw reply comes back as bits, and the chosen status type turns them into a
            // status object.
            return statusType.Interpritate(ExecuteBitCommand(0x10, (byte)'\x04', n));
        }

        public void GeneratePulse(RongtaRP328DrawerKickoutConnector drawerKickoutConnector, byte onTime, byte offTime) {
            byte m = (byte)drawerKickoutConnector;

            SendCommand(0x1B, (byte)'p', m, onTime, offTime);
        }

        public void SetProcessIDResponse(byte d1, byte d2, byte d3, byte d4) {
            // Setup ready command response
            var response = ExecuteCommand(0x1D, (byte)'(', (byte)'H', 6, 0, (byte)'0', (byte)'0', d1, d2, d3, d4);
            // The reply must equal this exact seven-byte sequence, in order and in length, with
            // the four caller bytes echoed in the middle.
            var expected = new byte[] { (byte)'7', (byte)'"', d1, d2, d3, d4, 0 };

            ((BaseAssertor)AssertionHelper.AssertTrue(response.SequenceEqual(expected))).Return<AssertionException>("RongtaRP328DeviceDriver.SetProcessIDResponse: Device response assertion failed (expected: '{0}' | accuired: '{1}'".FillWith(expected.ToString(x => x.ToString("X2"), " "), response.ToString(x => x.ToString("X2"), " ")), (object)null);
        }

        public void SetPrintingPositionForHRICharacters(RongtaRP328BarcodeHRIPrintingPosition printingPosition) {
            var n = (byte)printingPosition;

            SendCommand(0x1D, (byte)'H', n);
        }

        public void SetBarcodeHeight(byte value) {
            SendCommand(0x1D, (byte)'h', value);
        }

        public void SetBarcodeWidth(RongtaRP328BarcodeSize barcodeSize) {
            byte n = (byte)barcodeSize;

            SendCommand(0x1D, (byte)'w', n);
        }

        public void SelectFontForHRICharacters(RongtaRP328Font characterFont) {
            byte n = (byte)characterFont;

            SendCommand(0x1D, (byte)'f', n);
        }

        public void PrintBarcodeV1(RongtaRP328BarcodeV1Type barcodeType, string barcodeData) {
            byte m = (byte)barcodeType;
            // Encoding.ASCII replaces any non-ASCII character with '?', so such characters are not
            // sent as given.
            var dataBytes = Encoding.ASCII.GetBytes(barcodeData);

            // The barcode data is closed with a single zero byte.
            SendCommand(new byte[] { 0x1D, (byte)'k', m }.Concat(dataBytes).Concat(new byte[] { 0x00 }));
        }

        public void SetBarcodePrintingLeftSpace(byte value) {
            SendCommand(new byte[] { 0x1D, (byte)'x', value });
        }

        public void SelectCutModeAndCutPaper(RongtaRP328CutMode cutMode, byte n = 0x00) {
            byte m = (byte)cutMode;

            // The extra byte n is sent only for FeedAndPartialCut, and any other mode sends
            // nothing at all.
            switch (cutMode) {
                case RongtaRP328CutMode.PartialCut:
                    SendCommand(0x1D, (byte)'V', m);

                    break;

                case RongtaRP328CutMode.FeedAndPartialCut:
                    SendCommand(0x1D, (byte)'V', m, n);

                    break;
            }
        }

        public void MakeBeep(byte beepsCount = 1, byte beepDuration = 1) {
            // Both values are clamped to the range 1 to 9, so 0 becomes 1 and 12 becomes 9.
            var n = beepsCount >= (byte)1 ? (beepsCount > (byte)9 ? (byte)9 : beepsCount) : (byte)1;
            var t = beepDuration >= (byte)1 ? (beepDuration > (byte)9 ? (byte)9 : beepDuration) : (byte)1;

            SendCommand(0x1B, (byte)'B', n, t);
        }

        public void PerformPartialKnifeCut() {
            SendCommand(0x1B, (byte)'m');
        }

        public void SelectStandardMode() {
            SendCommand(0x1B, (byte)'S');
        }

        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y) {
            SendCommand(0x1D, (byte)'P', x, y);
        }

        /// <summary>
        /// Changed only by the constructor, SelectCharacterCodeTable and InitializePrinter.
        /// Code-table commands sent as raw bytes through Buffer(byte[]) leave it unchanged.
        /// </summary>
        private RongtaRP328CharacterCodeTable CurrentCodeTable {
            get;
            set;
        }

        private Encoding DefaultEncoding {
            get {
                // Resolved again on each use, so Buffer(string) always follows the latest tracked
                // table.
                return ProvideEncodingFor(CurrentCodeTable);
            }
        }

        public void Buffer(string source) {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(Encoding encoding, string source) {
            Buffer(source.GetBytes(encoding));
        }

        /// <summary>
        /// Raw bytes go out exactly as given, with no encoding step.
        /// </summary>
        public void Buffer(params byte[] source) {
            SendCommand(source);
        }

        private Dictionary<RongtaRP328CharacterCodeTable, Encoding> EncodingRepository {
            get;
            set;
        }

        /// <summary>
        /// Creates the cache on first call and stores each encoding after it is built, so each
        /// table is prepared at most once per driver.
        /// </summary>
        private Encoding ProvideEncodingFor(RongtaRP328CharacterCodeTable codeTable) {
            if (EncodingRepository == null) {
                EncodingRepository = new Dictionary<RongtaRP328CharacterCodeTable, Encoding>();
            }

            Encoding encoding;

            if (!EncodingRepository.TryGetValue(codeTable, out encoding)) {
                // If preparing throws, nothing is added to the cache, so the next call for that
                // table throws again.
                encoding = PrepareEncodingFor(codeTable);

                EncodingRepository.Add(codeTable, encoding);
            }

            return encoding;
        }

        /// <summary>
        /// Only four tables are supported here. SelectCharacterCodeTable still accepts any value,
        /// so an unsupported table fails only when Buffer(string) is later called.
        /// </summary>
        private Encoding PrepareEncodingFor(RongtaRP328CharacterCodeTable characterCodeTable) {
            switch (characterCodeTable) {
                case RongtaRP328CharacterCodeTable.Default:
                    // Built-in tables are fetched by their code page number. Kazakhstan instead
                    // uses the driver's own encoding class.
                    return Encoding.GetEncoding(437);

                case RongtaRP328CharacterCodeTable.WCP1251:
                    return Encoding.GetEncoding(1251);

                case RongtaRP328CharacterCodeTable.CP866:
                    return Encoding.GetEncoding(866);

                case RongtaRP328CharacterCodeTable.Kazakhstan:
                    return new RongtaRP328KazakhstanEncoding();

                default:
                    throw new NotSupportedException();
            }
        }

        private RongtaRP328ProtocolImplementation ProtocolImplementation {
            get;
            set;
        }

        private void SendCommand(IEnumerable<byte> command) {
            SendCommand(command.ToArray());
        }

        /// <summary>
        /// Every write checks the connection first. After Reconnect the command is sent without
        /// checking the connection again.
        /// </summary>
        private void SendCommand(params byte[] command) {
            AssertConnection();

            ProtocolImplementation.SendCommand(command);
        }

        private BitArray ExecuteBitCommand(params byte[] command) {
            AssertConnection();

            return ProtocolImplementation.ExecuteBitCommand(command);
        }

        private byte[] ExecuteCommand(params byte[] command) {
            AssertConnection();

            return ProtocolImplementation.ExecuteCommand(command);
        }

        /// <summary>
        /// Reconnect is called only when IsConnected is false, so a connected protocol is left as
        /// it is.
        /// </summary>
        private void AssertConnection() {
            if (!ProtocolImplementation.IsConnected) {
                ProtocolImplementation.Reconnect();
            }
        }
    }
}
