/*
 * Turns printer operations into raw command byte arrays and hands them to a
 * BixolonSRP350IIIProtocolImplementation. Output and setting commands go through SendCommand,
 * while the four real-time status queries go through ExecuteCommand, which yields a BitArray or
 * null. Each status reply is first checked against the bits that must hold a required value, then
 * its free bits are copied into a status object, and RealTimeFullStatusTransmission combines all
 * four. Multi-byte numbers are split into a low byte followed by a high byte. QR code printing
 * chains five 2D-code commands in a set order, and text and barcode contents are encoded with code
 * page 866 unless another encoding is given.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON {
    using System;
    using System.Collections;
    using System.Linq;
    using System.Text;
    using ApplicationCommons.Helpers.ByteArray;
    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
    using com.aldalin.brasalor.Commons.Validation.Assertions;
    using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;
    using com.aldalin.brasalor.Commons.Validation.Exceptions;
    using Enums;
    using Exceptions;
    using Helpers;
    using Responses.Statuses;

    /// <summary>
    /// Each public method builds one command, or for QR codes a short series, and sends it at once.
    /// The class keeps no state besides the protocol object and the default encoding, so commands
    /// reach the printer in the order the methods are called.
    /// </summary>
    public class BixolonSRP350IIIDeviceDriver : ASCII {
        /// <summary>
        /// Shared by every command method; all bytes leave the class through this object.
        /// </summary>
        protected BixolonSRP350IIIProtocolImplementation ProtocolImplementation { get; set; }

        protected Encoding DefaultEncoding { get; set; }

        public BixolonSRP350IIIDeviceDriver(BixolonSRP350IIIProtocolImplementation protocolImplementation) {
            ProtocolImplementation = protocolImplementation;
            // Code page 866 is the encoding used by Buffer(string) and by both barcode methods.
            DefaultEncoding = Encoding.GetEncoding(866);
        }

        public void InitializePrinter() {
            ProtocolImplementation.SendCommand(new byte[] {27, 64});
        }

        public void GeneratePulseToOpenCashDrawer(BixolonSRP350IIIDrawer drawer, ushort onTime, ushort offTime) {
            var pin = (byte) drawer;
            // Both times are halved and capped at 255 so each fits one byte: onTime 100 gives 50,
            // while onTime 600 gives 300, which is clamped to 255. The drawer enum value is sent
            // unchanged as the pin byte.
            int tOn = onTime/2;
            var ms1 = (byte) (tOn <= 255 ? tOn : 255);
            int tOff = offTime/2;
            var ms2 = (byte) (tOff <= 255 ? tOff : 255);

            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), ((byte) 0x70), pin, ms1, ms2});
        }

        public void PrintAndLineFeed() {
            ProtocolImplementation.SendCommand(new byte[] {0x0A});
        }

        public void PrintAndFeedNDotRows(byte n) {
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x4A, n});
        }

        public void PrintAndFeedNLines(byte n) {
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x64, n});
        }

        public void SetCharacterRightSideSpacing(byte n) {
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x20, n});
        }

        public void SelectPrintModes(BixolonSRP350IIIFont characterFont = BixolonSRP350IIIFont.B, bool emphasized = false,
                                     bool doubleHigh = false, bool doubleWide = false, bool underlined = false) {
            // The flags sit at array positions 0 (font B), 3, 4, 5 and 7, and positions 1, 2 and 6
            // stay false. BinaryHelper.ToByte packs the eight entries into the single parameter
            // byte, and any font other than B leaves position 0 false.
            var bitArray = new BitArray(new[] {
                    characterFont == BixolonSRP350IIIFont.B,
                    false,
                    false,
                    emphasized,
                    doubleHigh,
                    doubleWide,
                    false,
                    underlined
            });
            byte n = BinaryHelper.ToByte(bitArray);
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x21, n});
        }

        public void SelectCharacterFont(BixolonSRP350IIIFont characterFont) {
            var n = (byte) characterFont;
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x4D, n});
        }

        public void SelectCharacterCodeTable(BixolonSRP350IIICharacterCodeTable characterCodeTable) {
            var n = (byte) characterCodeTable;
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x74, n});
        }

        public void SelectInternationalCharacterSet(BixolonSRP350IIICharacterSet characterSet) {
            var n = (byte) characterSet;
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x52, n});
        }

        public void SelectJustification(BixolonSRP350IIIJustification justification) {
            var n = (byte) justification;
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x61, n});
        }

        public void SetLeftMargin(ushort n) {
            // The margin is sent low byte first: n = 300 gives nL = 44 and nH = 1.
            var nL = (byte) (n%256);
            var nH = (byte) (n/256);
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1D), (byte) 0x4C, nL, nH});
        }

        public void SetPrintingAreaWidth(ushort n) {
            // Same low/high split as SetLeftMargin.
            var nL = (byte) (n%256);
            var nH = (byte) (n/256);
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1D), (byte) 0x57, nL, nH});
        }

        public void SetLineSpacing(byte n) {
            ProtocolImplementation.SendCommand(new[] {((byte) 0x1B), (byte) 0x33, n});
        }

        public void PrintRasterBitImage(BixolonSRP350IIIRasterBitImageMode imageMode, int width, int height, params byte[] graphicData) {
            var m = (byte) imageMode;
            // Width and height each go out as two bytes, low first, so only values from 0 to 65535
            // can be expressed. The graphic data is appended unchanged after the eight-byte
            // header.
            var xL = (byte) (width%256);
            var xH = (byte) (width/256);
            var yL = (byte) (height%256);
            var yH = (byte) (height/256);
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x76, 0x30, m, xL, xH, yL, yH}.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// The four queries run one after another, and the first that returns null aborts with
        /// BixolonSRP350IIIDriverException, so a full status exists only when all four replies
        /// arrived. An assertion failure inside a query propagates as well, and the wrapper's wait
        /// loop counts either exception as a failed attempt.
        /// </summary>
        public BixolonSRP350IIIRealTimeFullStatus RealTimeFullStatusTransmission() {
            BixolonSRP350IIIRealTimePrinterStatus printerStatus = RealTimePrinterStatusTransmission();
            if (printerStatus == null) {
                throw new BixolonSRP350IIIDriverException("Нет связи с устройством");
            }
            BixolonSRP350IIIRealTimeOfflineStatus offlineStatus = RealTimeOfflineStatusTransmission();
            if (offlineStatus == null) {
                throw new BixolonSRP350IIIDriverException("Нет связи с устройством");
            }
            BixolonSRP350IIIRealTimeErrorStatus errorStatus = RealTimeErrorStatusTransmission();
            if (errorStatus == null) {
                throw new BixolonSRP350IIIDriverException("Нет связи с устройством");
            }
            BixolonSRP350IIIRealTimePaperStatus paperStatus = RealTimePaperStatusTransmission();
            if (paperStatus == null) {
                throw new BixolonSRP350IIIDriverException("Нет связи с устройством");
            }
            return new BixolonSRP350IIIRealTimeFullStatus(printerStatus, offlineStatus, errorStatus, paperStatus);
        }

        public BixolonSRP350IIIRealTimePrinterStatus RealTimePrinterStatusTransmission() {
            byte n = 1;
            // A null reply is passed on as a null result rather than an exception;
            // RealTimeFullStatusTransmission is what turns it into one.
            BitArray responseArray = ProtocolImplementation.ExecuteCommand(new byte[] {16, 4, n});
            if (responseArray == null) {
                return null;
            }
            // Positions 0 and 5 to 7 must be off and positions 1 and 4 on; the null entries mark
            // the bits read below, which are not checked.
            AssertBitMask(responseArray, false, true, null, null, true, false, false, false);
            // Bit 2 is the drawer signal and bit 3 is inverted, so a set bit 3 makes OnlineStatus
            // false.
            return new BixolonSRP350IIIRealTimePrinterStatus {
                    DrawerSignalHigh = responseArray[2],
                    OnlineStatus = !responseArray[3]
            };
        }

        public BixolonSRP350IIIRealTimeOfflineStatus RealTimeOfflineStatusTransmission() {
            var n = (byte) 2;
            BitArray responseArray = ProtocolImplementation.ExecuteCommand(new byte[] {0x10, 0x04, n});
            if (responseArray == null) {
                return null;
            }
            // Only bits 0, 1, 4 and 7 are required here; bits 2, 3, 5 and 6 are free and each maps
            // to one flag below.
            AssertBitMask(responseArray, false, true, null, null, true, null, null, false);
            return new BixolonSRP350IIIRealTimeOfflineStatus {
                    CoverOpen = responseArray[2],
                    FeedSwitchPressed = responseArray[3],
                    PrintingStoppedOfPaperOut = responseArray[5],
                    ErrorOccured = responseArray[6]
            };
        }

        public BixolonSRP350IIIRealTimeErrorStatus RealTimeErrorStatusTransmission() {
            byte n = 3;
            BitArray responseArray = ProtocolImplementation.ExecuteCommand(new byte[] {0x10, 4, n});
            if (responseArray == null) {
                return null;
            }
            // Unlike the other queries, bit 2 must also be off, which leaves bit 3 as the only
            // free bit read.
            AssertBitMask(responseArray, false, true, false, null, true, false, false, false);
            return new BixolonSRP350IIIRealTimeErrorStatus {
                    AutoCutterErrorOccurred = responseArray[3]
            };
        }

        public BixolonSRP350IIIRealTimePaperStatus RealTimePaperStatusTransmission() {
            byte n = 4;
            BitArray responseArray = ProtocolImplementation.ExecuteCommand(new byte[] {0x10, 4, n});
            if (responseArray == null) {
                return null;
            }
            AssertBitMask(responseArray, false, true, null, null, true, null, null, false);
            // Each flag is set when either of its two bits is set: a reply with only bit 6 on
            // reports PaperOut true and PaperLow false.
            return new BixolonSRP350IIIRealTimePaperStatus {
                    PaperLow = responseArray[2] || responseArray[3],
                    PaperOut = responseArray[5] || responseArray[6]
            };
        }

        public void PerformPartialKnifeCut() {
            ProtocolImplementation.SendCommand(new byte[] {0x1B, 0x6D});
        }

        public void SelectCutModeAndCutPaper(BixolonSRP350IIICutMode cutMode, byte n = 0x00) {
            var m = (byte) cutMode;
            // Only the four listed modes send anything. The two feed modes append n as an extra
            // byte, and any other enum value falls through the switch without sending a command.
            switch (cutMode) {
                case BixolonSRP350IIICutMode.PartialCut:
                case BixolonSRP350IIICutMode.FullCut:
                    ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x56, m});
                    break;
                case BixolonSRP350IIICutMode.FeedAndPartialCut:
                case BixolonSRP350IIICutMode.FeedAndFullCut:
                    ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x56, m, n});
                    break;
            }
        }

        public void SetPrintingPositionForHRICharacters(BixolonSRP350IIIBarcodeHRIPrintingPosition position = BixolonSRP350IIIBarcodeHRIPrintingPosition.None) {
            var n = (byte) position;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x48, n});
        }

        public void SelectFontForHRICharacters(BixolonSRP350IIIFont font = BixolonSRP350IIIFont.A) {
            var n = (byte) font;
            ProtocolImplementation.SendCommand(new[] {(byte) 0x1D, (byte) 0x66, n});
        }

        public void SetBarcodeWidth(BixolonSRP350IIIBarcodeHorizontalSize size = BixolonSRP350IIIBarcodeHorizontalSize.Size3) {
            var n = (byte) size;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x77, n});
        }

        public void SetBarcodeHeight(byte value = 0xA2) {
            byte n = value;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x68, n});
        }

        public void PrintBarcodeV1(string barcode, BixolonSRP350IIIBarcodeV1Type type) {
            // The encoded barcode text is closed by a trailing 0x00 byte instead of the length
            // prefix that PrintBarcodeV2 uses.
            ProtocolImplementation.SendCommand(
                    new ByteArrayWriter(DefaultEncoding)
                            .WriteByte(0x1D)
                            .WriteByte(0x6B)
                            .WriteByte((byte) type)
                            .WriteText(barcode)
                            .WriteByte(0x00)
                            .ToArray());
        }

        public void PrintBarcodeV2(string barcode, BixolonSRP350IIIBarcodeV2Type type) {
            var m = (byte) type;
            // The length byte is the string's character count cast to byte, so only up to 255
            // characters can be described. A null barcode throws NullReferenceException here
            // before anything is sent.
            var n = (byte) barcode.Length;
            ProtocolImplementation.SendCommand(
                    new ByteArrayWriter(DefaultEncoding)
                            .WriteByte(0x1D)
                            .WriteByte(0x6B)
                            .WriteByte(m)
                            .WriteByte(n)
                            .WriteText(barcode)
                            .ToArray());
        }

        public void PrintQRCode(BixolonSRP350IIIQRCodeModel model = BixolonSRP350IIIQRCodeModel.Model1,
                                BixolonSRP350IIIQRCodeModuleWidth width = BixolonSRP350IIIQRCodeModuleWidth.x3,
                                BixolonSRP350IIIQRCodeErrorCorrectionLevel errorCorrectionLevel = BixolonSRP350IIIQRCodeErrorCorrectionLevel.L,
                                params byte[] data) {
            // Settings go first, then the data is stored, then printed. The print step sends no
            // data of its own and relies on the store that precedes it.
            SpecifyQRCodeModel(model);
            SetModuleWidthOfQRCode(width);
            SpecifyQRCodeErrorCorrectionLevel(errorCorrectionLevel);
            StoreReceivedDataTo2DCodeDataStorageArea(data);
            Print2DCodeDataIn2DCodeDataStorageArea();
        }

        private void SpecifyQRCodeModel(BixolonSRP350IIIQRCodeModel model = BixolonSRP350IIIQRCodeModel.Model2) {
            // In these 2D-code commands PL and PH give the count of bytes that follow them, low
            // byte first. Here CN, FN, n1 and n2 make 4, while the width and error-level commands
            // carry one parameter byte and use 3.
            const byte PL = 0x04;
            const byte PH = 0x00;
            const byte CN = 0x31;
            const byte FN = 0x41;
            var n1 = (byte) model;
            const byte n2 = 0x00;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x28, 0x6B, PL, PH, CN, FN, n1, n2});
        }

        private void SetModuleWidthOfQRCode(BixolonSRP350IIIQRCodeModuleWidth moduleWidth = BixolonSRP350IIIQRCodeModuleWidth.x3) {
            const byte PL = 0x03;
            const byte PH = 0x00;
            const byte CN = 0x31;
            const byte FN = 0x43;
            var n = (byte) moduleWidth;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x28, 0x6B, PL, PH, CN, FN, n});
        }

        private void SpecifyQRCodeErrorCorrectionLevel(BixolonSRP350IIIQRCodeErrorCorrectionLevel errorCorrectionLevel) {
            const byte PL = 0x03;
            const byte PH = 0x00;
            const byte CN = 0x31;
            const byte FN = 0x45;
            var n = (byte) errorCorrectionLevel;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x28, 0x6B, PL, PH, CN, FN, n});
        }

        private void StoreReceivedDataTo2DCodeDataStorageArea(byte[] data) {
            // The count adds CN, FN and m to the data length: 20 data bytes give 23 (pL 23, pH 0),
            // and 300 give 303 (pL 47, pH 1). A null data array throws NullReferenceException on
            // Length.
            int valueP = 3 + data.Length;
            var pL = (byte) (valueP%256);
            var pH = (byte) (valueP/256);
            const byte CN = 0x31;
            const byte FN = 0x50;
            const byte m = 0x30;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x28, 0x6B, pL, pH, CN, FN, m}.Concat(data).ToArray());
        }

        private void Print2DCodeDataIn2DCodeDataStorageArea() {
            const byte PL = 0x03;
            const byte PH = 0x00;
            const byte CN = 0x31;
            const byte FN = 0x51;
            const byte m = 0x30;
            ProtocolImplementation.SendCommand(new byte[] {0x1D, 0x28, 0x6B, PL, PH, CN, FN, m});
        }

        public void Buffer(string source) {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(int codePage, string source) {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        /// <summary>
        /// Text is converted with the given encoding and sent with nothing appended, so no line
        /// feed follows it.
        /// </summary>
        public void Buffer(Encoding encoding, string source) {
            Buffer(source.GetBytes(encoding));
        }

        protected void Buffer(params byte[] source) {
            ProtocolImplementation.SendCommand(source);
        }

        /// <summary>
        /// Checks each non-null mask entry against the bit at the same index. Null entries are
        /// skipped, and bits past the end of the mask are never checked. The source must hold at
        /// least as many bits as the mask is long, or the BitArray indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected static void AssertBitMask(BitArray source, params bool?[] responseMask) {
            for (int bitIndex = 0; bitIndex < responseMask.Length; bitIndex++) {
                bool? bitMask = responseMask[bitIndex];
                if (bitMask.HasValue) {
                    AssertBitMask(source, bitIndex, bitMask.Value);
                }
            }
        }

        /// <summary>
        /// A mismatch is handed to the assertion helper along with AssertionException and a message
        /// giving the bit index and the expected ON or OFF.
        /// </summary>
        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask) {
            ((BaseAssertor) AssertionHelper.AssertThat(source[bitIndex]).IsEqualTo(bitMask))
                    .Return<AssertionException>("BixolonSRP350IIIDeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}"
                                                        .FillWith(bitIndex, bitMask ? "ON" : "OFF"), (object) null);
        }
    }
}
