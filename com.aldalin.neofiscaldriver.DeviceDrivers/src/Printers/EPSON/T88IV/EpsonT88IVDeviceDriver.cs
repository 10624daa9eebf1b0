/*
 * Turns high-level printer operations into ESC/POS byte sequences and passes them to the injected
 * protocol implementation, which does all of the I/O. Most methods send one command and expect no
 * reply. The four status queries use ExecuteCommand, check the fixed bits of the reply byte and
 * map the rest onto status objects. The QR code printing is a fixed chain of five 2D-code
 * commands. The composed full status is built from four queries sent one after another. Text and
 * barcode data are encoded with code page 866 unless another encoding is passed.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV
{
    /// <summary>
    /// Универсальный драйвер для принтеров Epson T88IV
    /// </summary>
    public class EpsonT88IVDeviceDriver : ASCII
    {
        /// <summary>
        /// Every command goes through this object. SendCommand is fire-and-forget, while
        /// ExecuteCommand returns the reply bits, or null when there is no reply, which the status
        /// methods pass on as null.
        /// </summary>
        protected EpsonT88IVProtocolImplementation ProtocolImplementation { get; set; }

        protected Encoding DefaultEncoding { get; set; }

        public EpsonT88IVDeviceDriver(EpsonT88IVProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;

            // Used by Buffer(string) and by both barcode methods, so barcode text and plain text
            // share the same byte mapping.
            DefaultEncoding = Encoding.GetEncoding(866);
        }

        public void PrintAndLineFeed()
        {
            ProtocolImplementation.SendCommand(0x0A);
        }

        public void PrintAndFeedNDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x4A, n);
        }

        public void PrintAndFeedNLines(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x64, n);
        }

        public void SetCharacterRightSideSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x20, n);
        }

        public void SelectPrintModes(
            EpsonT88IVFont characterFont = EpsonT88IVFont.A,
            bool emphasized = false,
            bool doubleHigh = false, bool doubleWide = false, bool underlined = false)
        {
            // The eight entries give the mode bits by position: 0 is font B, 3 is emphasized, 4 is
            // double height, 5 is double width and 7 is underline. Positions 1, 2 and 6 are always
            // false. For example, emphasized plus underlined sets only positions 3 and 7. Any font
            // other than B leaves position 0 false.
            var source = new BitArray(new[]
                {
                    characterFont == EpsonT88IVFont.B,
                    false, false, emphasized, doubleHigh, doubleWide, false, underlined
                });
            byte printModesByte = BinaryHelper.ToByte(source);
            ProtocolImplementation.SendCommand(0x1B, 0x21, printModesByte);
        }

        public void SelectCharacterFont(EpsonT88IVFont characterFont)
        {
            byte fontCode = (byte)characterFont;
            ProtocolImplementation.SendCommand(0x1B, 0x4D, fontCode);
        }

        public void SelectCharacterCodeTable(EpsonT88IVCharacterCodeTable characterCodeTable)
        {
            byte codePage = (byte)characterCodeTable;
            ProtocolImplementation.SendCommand(0x1B, 0x74, codePage);
        }

        public void SelectInternationalCharacterSet(EpsonT88IVCharacterSet characterSet)
        {
            byte characterSetValue = (byte)characterSet;
            ProtocolImplementation.SendCommand(0x1B, 0x52, characterSetValue);
        }

        public void SelectJustification(EpsonT88IVJustification justification)
        {
            byte justificationValue = (byte)justification;
            ProtocolImplementation.SendCommand(0x1B, 0x61, justificationValue);
        }

        /// <summary>
        /// Устанавливает левый отступ для печати
        /// </summary>
        public void SetLeftMargin(ushort n)
        {
            // The 16-bit value is sent low byte first. For example, n = 300 gives lo = 44 and hi =
            // 1, because 1 * 256 + 44 = 300.
            byte lo = (byte)(n % 256);
            byte hi = (byte)(n / 256);
            ProtocolImplementation.SendCommand(0x1D, 0x4C, lo, hi);
        }

        /// <summary>
        /// Устанавливает ширину печатной области
        /// </summary>
        public void SetPrintingAreaWidth(ushort n)
        {
            // Same little-endian split as SetLeftMargin. For example, n = 512 gives lo = 0 and hi
            // = 2.
            byte lo = (byte)(n % 256);
            byte hi = (byte)(n / 256);
            ProtocolImplementation.SendCommand(0x1D, 0x57, lo, hi);
        }

        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x33, n);
        }

        public void PrintRasterBitImage(
            EpsonT88IVRasterBitImageMode imageMode, int width, int height, params byte[] graphicData)
        {
            byte mode = (byte)imageMode;
            // Width and height are each split into low and high bytes, so only values up to 65535
            // survive the byte casts. For example, width 48 gives xL = 48 and xH = 0.
            byte xL = (byte)(width % 256);
            byte xH = (byte)(width / 256);
            byte yL = (byte)(height % 256);
            byte yH = (byte)(height / 256);

            // The eight-byte header is sent together with the image bytes in one call, so the
            // image data follows its size fields directly.
            ProtocolImplementation.SendCommand(
                new byte[] { 0x1D, 0x76, 0x30, mode, xL, xH, yL, yH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Sends the printer, offline, error and paper queries in that order. A missing reply to
        /// any of them throws at once, and the queries after it are not sent. A reply whose fixed
        /// bits do not match fails inside AssertBitMask instead.
        /// </summary>
        public EpsonT88IVRealTimeFullStatus RealTimeFullStatusTransmission()
        {
            EpsonT88IVRealTimePrinterStatus realTimePrinterStatus = RealTimePrinterStatusTransmission();
            if (realTimePrinterStatus == null)
            {
                throw new EpsonT88IVDriverException("Нет связи с устройством");
            }

            EpsonT88IVRealTimeOfflineStatus realTimeOfflineStatus = RealTimeOfflineStatusTransmission();
            if (realTimeOfflineStatus == null)
            {
                throw new EpsonT88IVDriverException("Нет связи с устройством");
            }

            EpsonT88IVRealTimeErrorStatus realTimeErrorStatus = RealTimeErrorStatusTransmission();
            if (realTimeErrorStatus == null)
            {
                throw new EpsonT88IVDriverException("Нет связи с устройством");
            }

            EpsonT88IVRealTimePaperStatus realTimePaperStatus = RealTimePaperStatusTransmission();
            if (realTimePaperStatus == null)
            {
                throw new EpsonT88IVDriverException("Нет связи с устройством");
            }

            return new EpsonT88IVRealTimeFullStatus(
                    realTimePrinterStatus, realTimeOfflineStatus, realTimeErrorStatus, realTimePaperStatus);
        }

        public EpsonT88IVRealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            const byte n = 1;
            // DLE EOT (0x10 0x04) with n = 1 asks for the printer status byte. Bits 0, 1, 4 and 7
            // have fixed values, and only bits 2, 3, 5 and 6 carry information.
            BitArray responseBits = ProtocolImplementation.ExecuteCommand(0x10, 0x04, n);
            if (responseBits == null) return null;

            // Bits 0 and 7 must be off and bits 1 and 4 must be on; null positions are not
            // checked. This rejects bytes that are not a status reply.
            AssertBitMask(
                    responseBits,
                    false, true, null, null, true, null, null, false);

            return new EpsonT88IVRealTimePrinterStatus
            {
                DrawerSignalHigh = responseBits[2],
                OnlineStatus = !responseBits[3],
                WaitingOnlineRecovery = responseBits[5],
                FeedSwitchPressed = responseBits[6]
            };
        }

        public EpsonT88IVRealTimeOfflineStatus RealTimeOfflineStatusTransmission()
        {
            const byte n = 2;
            // n = 2 selects the offline-cause status byte, with the same fixed-bit layout as the
            // printer status.
            BitArray responseBits = ProtocolImplementation.ExecuteCommand(0x10, 0x04, n);
            if (responseBits == null) return null;

            AssertBitMask(
                    responseBits,
                    false, true, null, null, true, null, null, false);

            return new EpsonT88IVRealTimeOfflineStatus
            {
                CoverOpen = responseBits[2],
                FeedSwitchPressed = responseBits[3],
                PrintingStoppedOfPaperOut = responseBits[5],
                ErrorOccured = responseBits[6]
            };
        }

        public EpsonT88IVRealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            const byte n = 3;
            // n = 3 selects the error status byte; the same four bit positions are read with error
            // meanings.
            BitArray responseBits = ProtocolImplementation.ExecuteCommand(0x10, 0x04, n);
            if (responseBits == null) return null;
            AssertBitMask(
                    responseBits,
                    false, true, null, null, true, null, null, false);

            return new EpsonT88IVRealTimeErrorStatus
            {
                MechanismErrorOccurred = responseBits[2],
                AutoCutterErrorOccurred = responseBits[3],
                UnrecoverableErrorOccurred = responseBits[5],
                AutoRecoverableErrorOccurred = responseBits[6]
            };
        }

        public EpsonT88IVRealTimePaperStatus RealTimePaperStatusTransmission()
        {
            const byte n = 4;
            // n = 4 selects the paper sensor status.
            BitArray responseBits = ProtocolImplementation.ExecuteCommand(0x10, 0x04, n);
            if (responseBits == null) return null;

            AssertBitMask(
                    responseBits,
                    false, true, null, null, true, null, null, false);

            return new EpsonT88IVRealTimePaperStatus
            {
                PaperLow = responseBits[2] || responseBits[3],
                PaperOut = responseBits[5] || responseBits[6]
            };
        }

        public void PerformFullKnifeCut()
        {
            ProtocolImplementation.SendCommand(0x1B, 0x69);
        }

        public void PerformPartialKnifeCut()
        {
            ProtocolImplementation.SendCommand(0x1B, 0x6D);
        }

        public void SelectCutModeAndCutPaper(EpsonT88IVCutMode cutMode, byte n = 0)
        {
            byte cutModeCode = (byte)cutMode;
            // The plain cut modes take no feed amount, so n is appended only for the feed-and-cut
            // modes. Any other enum value falls through the switch and sends nothing.
            switch (cutMode)
            {
                case EpsonT88IVCutMode.FullCut:
                case EpsonT88IVCutMode.PartialCut:
                    ProtocolImplementation.SendCommand(0x1D, 0x56, cutModeCode);
                    break;

                case EpsonT88IVCutMode.FeedAndPartialCut:
                case EpsonT88IVCutMode.FeedAndFullCut:
                    ProtocolImplementation.SendCommand(0x1D, 0x56, cutModeCode, n);
                    break;
            }
        }

        public void SetPrintingPositionForHRICharacters(
                EpsonT88IVBarcodeHRIPrintingPosition position =
                EpsonT88IVBarcodeHRIPrintingPosition.None)
        {
            byte positionCode = (byte)position;
            ProtocolImplementation.SendCommand(0x1D, 0x48, positionCode);
        }

        public void SelectFontForHRICharacters(EpsonT88IVFont font = EpsonT88IVFont.A)
        {
            byte fontCode = (byte)font;
            ProtocolImplementation.SendCommand(0x1D, 0x66, fontCode);
        }

        public void SetBarcodeWidth(
                EpsonT88IVBarcodeHorizontalSize size = EpsonT88IVBarcodeHorizontalSize.Size3)
        {
            byte sizeCode = (byte)size;
            ProtocolImplementation.SendCommand(0x1D, 0x77, sizeCode);
        }

        /// <summary>
        /// Height is a single byte, so 1 to 255 dots can be requested; the default is 162.
        /// </summary>
        public void SetBarcodeHeight(byte value = 162)
        {
            byte heightValue = value;
            ProtocolImplementation.SendCommand(0x1D, 0x68, heightValue);
        }

        public void PrintBarcodeV1(string barcode, EpsonT88IVBarcodeV1Type type)
        {
            // This form ends the barcode with a 0x00 byte instead of a length, so the text must
            // not encode to a zero byte anywhere in it.
            ProtocolImplementation.SendCommand(
                    new ByteArrayWriter(DefaultEncoding)
                        .WriteByte(0x1D).WriteByte(0x6B)
                        .WriteByte((byte)type).WriteText(barcode).WriteByte(0x00)
                        .ToArray());
        }

        public void PrintBarcodeV2(string barcode, EpsonT88IVBarcodeV2Type type)
        {
            byte typeValue = (byte)type;
            // This form sends a length byte before the data instead of a terminator. The length is
            // the string's character count cast to a byte, so only strings of up to 255 characters
            // keep a correct length. With code page 866 each character becomes one byte, so the
            // count and the encoded data stay in step.
            byte lengthValue = (byte)barcode.Length;

            ProtocolImplementation.SendCommand(
                    new ByteArrayWriter(DefaultEncoding)
                        .WriteByte(0x1D).WriteByte(0x6B).WriteByte(typeValue).WriteByte(lengthValue)
                        .WriteText(barcode)
                        .ToArray());
        }

        public void CancelKanjiCharacterMode()
        {
            ProtocolImplementation.SendCommand(0x1C, 0x2E);
        }

        public void PrintQRCode(
                EpsonT88IVQRCodeModel model = EpsonT88IVQRCodeModel.Model1,
                EpsonT88IVQRCodeModuleWidth width = EpsonT88IVQRCodeModuleWidth.x3,
                EpsonT88IVQRCodeErrorCorrectionLevel errorCorrectionLevel =
                            EpsonT88IVQRCodeErrorCorrectionLevel.L,
                params byte[] data)
        {
            // The order is required: model, module size and error correction configure the symbol;
            // the data must be stored before the print command prints from the storage area.
            // PrintQRCode always passes a model, so its Model1 default is used, not Model2.
            SpecifyQRCodeModel(model);
            SetModuleWidthOfQRCode(width);
            SpecifyQRCodeErrorCorrectionLevel(errorCorrectionLevel);
            StoreReceivedDataTo2DCodeDataStorageArea(data);
            Print2DCodeDataIn2DCodeDataStorageArea();
        }

        private void SpecifyQRCodeModel(EpsonT88IVQRCodeModel model = EpsonT88IVQRCodeModel.Model2)
        {
            // pL/pH give the number of bytes that follow pH. Here that is cn, fn, n1 and n2, so 4.
            // In the three-parameter commands below it is 3.
            const byte pL = 4;
            const byte pH = 0;
            const byte cn = 49;
            const byte fn = 65;
            byte n1 = (byte)model;
            const byte n2 = 0;

            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, cn, fn, n1, n2);
        }

        private void SetModuleWidthOfQRCode(
                EpsonT88IVQRCodeModuleWidth moduleWidth = EpsonT88IVQRCodeModuleWidth.x3)
        {
            const byte pL = 3;
            const byte pH = 0;
            const byte cn = 49;
            const byte fn = 67;
            byte mn = (byte)moduleWidth;

            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, cn, fn, mn);
        }

        private void SpecifyQRCodeErrorCorrectionLevel(
                EpsonT88IVQRCodeErrorCorrectionLevel errorCorrectionLevel)
        {
            const byte pL = 3;
            const byte pH = 0;
            const byte cn = 49;
            const byte fn = 69;
            byte em = (byte)errorCorrectionLevel;

            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, cn, fn, em);
        }

        private void StoreReceivedDataTo2DCodeDataStorageArea(byte[] data)
        {
            // The length counts cn, fn and m plus the data. For example, 20 data bytes give l =
            // 23, so pL = 23 and pH = 0; 300 bytes give l = 303, so pL = 47 and pH = 1.
            int l = 3 + data.Length;
            byte pL = (byte)(l % 256);
            byte pH = (byte)(l / 256);
            const byte cn = 49;
            const byte fn = 80;
            const byte m = 48;
            byte[] dArray = data;

            // The header and data go in a single send, so the length bytes describe exactly what
            // follows them. A data length above 65532 would not fit into pL/pH.
            ProtocolImplementation.SendCommand(
                    new byte[] { 0x1D, 0x28, 0x6B, pL, pH, cn, fn, m }.Concat(dArray).ToArray());
        }

        private void Print2DCodeDataIn2DCodeDataStorageArea()
        {
            const byte pL = 3;
            const byte pH = 0;
            const byte cn = 49;
            const byte fn = 81;
            const byte m = 48;

            // Prints whatever is currently in the 2D-code storage area, so it depends on the store
            // command sent just before it.
            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, cn, fn, m);
        }

        public void InitializePrinter()
        {
            // ESC @ returns the printer to its power-on settings, so modes, fonts, justification
            // and margins set earlier are lost after this call.
            ProtocolImplementation.SendCommand(0x1B, 0x40);
        }

        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendCommand(0x1D, 0x50, x, y);
        }

        public void MakeBeep()
        {
            ProtocolImplementation.SendCommand(0x1B, 0x1E);
        }

        #region buffering

        /// <summary>
        /// The Buffer overloads end in the protected byte overload, which sends the bytes
        /// unchanged. No line feed or terminator is added, so the text stays in the printer until a
        /// print or feed command follows.
        /// </summary>
        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(int codePage, string source)
        {
            // The code page number is resolved to an Encoding on every call and is not stored, so
            // DefaultEncoding stays unchanged.
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        public void Buffer(Encoding encoding, string source)
        {
            Buffer(source.GetBytes(encoding));
        }

        /// <summary>
        /// Напрямую отправляет данные в принтер
        /// </summary>
        protected void Buffer(params byte[] source)
        {
            ProtocolImplementation.SendCommand(source);
        }

        #endregion

        #region validation

        protected static void AssertBitMask(BitArray source, params bool?[] responseMask)
        {
            // Mask position i checks bit i of the reply. A null entry means that bit is not
            // checked. A mask shorter than the reply checks only the leading bits.
            for (var i = 0; i < responseMask.Length; i++)
            {
                bool? bitMask = responseMask[i];
                if (bitMask.HasValue == false)
                {
                    continue;
                }

                AssertBitMask(source, i, bitMask.Value);
            }
        }

        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask)
        {
            // A mismatch is passed to AssertionHelper with the AssertionException type and a
            // message naming the bit index and whether it should be ON or OFF.
            AssertionHelper.AssertThat(source[bitIndex]).IsEqualTo(bitMask)
                    .Return<AssertionException>(
                            "EpsonT88IVDeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}"
                                .FillWith(bitIndex, bitMask ? "ON" : "OFF"),
                            null);
        }

        #endregion
    }
}
