using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using PIRITFont = com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums.PIRITFont;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT
{
    public class PIRITDeviceDriver : ASCII
    {
        /// <summary>
        /// Gets or sets the low-level protocol implementation.
        /// </summary>
        protected PIRITProtocolImplementation ProtocolImplementation { get; set; }
        
        protected Encoding DefaultEncoding { get; set; }

        public bool UseStretchedWidthFont { get; set; }

        public bool UseStretchedHeightFont { get; set; }



        public PIRITDeviceDriver(PIRITProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;
            DefaultEncoding = Encoding.GetEncoding(866);
        }

        public PIRITFont Font
        {
            get
            {
                return PIRITFont.GetBySize(UseStretchedWidthFont, UseStretchedHeightFont);
            }

            set
            {
                UseStretchedWidthFont = value.MoreWidth;
                UseStretchedHeightFont = value.MoreHeight;
            }
        }

        /// <summary>
        /// On-demand method to clear the print buffer.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / G. Clearing Printer Buffers - ESC DLE]</remarks>
        public void ClearPrinter()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, DLE);
        }

        /// <summary>
        /// Cut full knife.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / D. Full Cut Command - ESC i]</remarks>
        public void PerformFullKnifeCut()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, i);
        }

        /// <summary>
        /// Cut partial knife.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / D. Full Cut Command - ESC m]</remarks>
        public void PerformPartialKnifeCut()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, m);
        }

        /// <summary>
        /// Generate tone.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / E. Tone (Buzzer) - ESC BEL]</remarks>
        public void GenerateTone()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, Bell);
        }

        /// <summary>
        /// Initializes the printer.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / A. Software Initialization and Power On]</remarks>
        public void InitializePrinter()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, At);            
        }

        /// <summary>
        /// Generate pulse (open drawer).
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / G. Drawer Pulse Command - ESC p]</remarks>
        /// <param name="n">The drawer pin number. Either 0 or 1 may be selected by this parameter.</param>
        /// <param name="onTime">The time for the pulse ON signal time. 
        /// It is specified in 2-ms intervals.</param>
        /// <param name="offTime">The time for the pulse OFF signal time
        /// It is specified in 2-ms intervals.</param>
        /// <remarks>[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]</remarks>
        public void GeneratePulseToOpenCashDrawer(byte n, ushort onTime, ushort offTime)
        {
            var on = (byte)(onTime / 2 <= 255 ? onTime / 2 : 255);
            var off = (byte)(offTime / 2 <= 255 ? offTime / 2 : 255);
            ProtocolImplementation.SendCommand(ESC, p, n, on, off);
        }

        /// <summary>
        /// Select a cut mode / cut the paper.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C. Select Cut Mode and Cut Paper - GS V]</remarks>
        /// <param name="cutMode"></param>
        /// <param name="n">The paper cutting feed distance (Units: Vertical or Horizontal Motion Unit as specified by GS P). 
        /// Note that the cutter is installed 5 mm behind the print station; therefore, the subtractive dimension from the selected cut position to 
        /// the printing position is 5 mm.</param>
        public void SelectCutModeAndCutPaper(PIRITCutMode cutMode, byte n = 0)
        {
            var mode = (byte)cutMode;
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            switch (cutMode)
            {
                case PIRITCutMode.FullCut:
                case PIRITCutMode.PartialCut:
                    ProtocolImplementation.SendCommand(GS, V, mode);
                    break;
                case PIRITCutMode.FeedAndFullCut:
                case PIRITCutMode.FeedAndPartialCut:
                    ProtocolImplementation.SendCommand(GS, V, mode, n);
                    break;
            }
        }

        /// <summary>
        /// Prints the test form.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.1]</remarks>
        public void PrintTestForm()
        {            
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(US, t);
        }

        /// <summary>
        /// Selects the default paper size.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.2]</remarks>
        public void SelectPaperSize(PIRITPaperSize paperSize)
        {
            var size = (byte)paperSize;
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(US, 3, 8, size);
        }

        /// <summary>
        /// Prints and feed paper for one line.
        /// </summary>
        public void PrintAndFeedPaperOneLine()
        {
            ProtocolImplementation.SendCommand(LF);
        }

        /// <summary>
        /// Prints and carriages return.
        /// </summary>
        public void PrintAndCarriageReturn()
        {
            ProtocolImplementation.SendCommand(CR);
        }

        /// <summary>
        /// Feeds N print lines
        /// </summary>
        /// <param name="n">Specifies number of skipped lines.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.4]</remarks>
        public void FeedNPrintLines(byte n)
        {            
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(DC4, n);
        }

        /// <summary>
        /// Feeds N vertical motion units.
        /// </summary>
        /// <param name="n">Specifies number of vertical motion units to feed.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.5]</remarks>
        public void FeedNDotRows(byte n)
        {            
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(NAK, n);
        }

        /// <summary>
        /// Prints buffered data.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.6]</remarks>
        public void Print()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ETB);
        }

        /// <summary>
        /// Sets the line spacing to one sixth of an inch 
        /// </summary>
        public void SetLineSpacingToOneSixthOfAnInch()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, (byte)'2');
        }

        /// <summary>
        /// Sets the line spacing.
        /// </summary>
        /// <param name="n">The amount of the line spacing. It is specified as a vertical or horizontal motion unit value.</param>
        public void SetLineSpacing(byte n)
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, (byte)'3', n);
        }

        /// <summary>
        /// Prints and feeds N lines.
        /// </summary>
        /// <param name="n">The number of vertical motion units (units of line space) to space. Range is [0..255]. Default is n=3 (equivalent to 72/180 inch or 4.445 mm).</param>
        public void PrintAndFeedNLines(byte n)
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, d, n);
        }

        /// <summary>
        /// Selects the default justification.
        /// </summary>
        /// <param name="justification">The pattern is the same as the printout (including printing density) when the defaults are set.</param>
        public void SelectJustification(PIRITJustification justification)
        {
            var code = (byte)justification;
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, a, code);
        }

        /// <summary>
        /// Selects the double wide characters.
        /// </summary>
        public void SelectDoubleWideCharacters()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(Dc2);
        }

        /// <summary>
        /// Selects the single wide characters.
        /// </summary>
        public void SelectSingleWideCharacters()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(Dc3);
        }

        /// <summary>
        /// Selects the character size.
        /// </summary>
        /// <param name="charWidth">The horizontal size of the character.</param>
        /// <param name="charHeight">The vertical size of the character.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / K. Select Character Size - GS ! n]</remarks>
        public void SelectCharacterSize(PIRITCharWidth charWidth, PIRITCharHeight charHeight)
        {
            var width = (byte)charWidth;
            var height = (byte)charHeight;
            byte code = (byte)(width + height);
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(GS, exclamation, code);
        }

        /// <summary>
        /// Selects print modes (character width, character height, bold, double high and double wide).
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / Appendix A-4]
        /// [Source: System Architecture for 80-mm Printer Series / K. Select Print Modes - ESC !]</remarks>
        /// <param name="charWidth">Width of the character .</param>
        /// <param name="charHeight">Height of the character.</param>
        /// <param name="bold">If set to <c>true</c> then sets bold font.</param>
        /// <param name="doubleHigh">If set to <c>true</c> then sets double high font.</param>
        /// <param name="doubleWide">If set to <c>true</c> then sets double wide font.</param>
        public void SelectPrintModes(bool charWidth = false, bool charHeight = false, bool bold = false,
            bool doubleHigh = false, bool doubleWide = false)
        {
            var code = BinaryHelper.ToByte(new BitArray(new[]
                                               {
                                                   charWidth, charHeight, false, bold, doubleHigh, doubleWide, false,
                                                   false
                                               }));
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(ESC, exclamation, code);
        }

        /// <summary>
        /// Selects the bit image mode.
        /// </summary>
        /// <param name="imageMode">The bit image mode.</param>
        /// <param name="graphicData">The graphic data.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / L. Bit Image Command - ESC *]</remarks>
        public void SelectBitImageMode(PIRITBitImageMode imageMode, params byte[] graphicData)
        {
            var multiplier = 0;
            switch (imageMode)
            {
                case PIRITBitImageMode.SingleDensity8Dot:
                case PIRITBitImageMode.DoubleDensity8Dot:
                    multiplier = 1;
                    break;
                case PIRITBitImageMode.SingleDensity24Dot:
                case PIRITBitImageMode.DoubleDensity24Dot:
                    multiplier = 3;
                    break;
                default:
                    throw new NotSupportedException();
            }

            var length = graphicData.Length / multiplier;
            var mode = (byte)imageMode;
            var nL = (byte)(length % 256);
            var nH = (byte)(length / 256);

            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(new byte[] { ESC, Asterisk, mode, nL, nH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Prints the extended image.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / L. Bit Image Command - ESC .]</remarks>
        /// <param name="imageMode">The image mode.</param>
        /// <param name="graphicData">The graphic data.</param>
        public void PrintExtendedImage(PIRITBitImageMode imageMode, params byte[] graphicData)
        {
            var length = graphicData.Length;
            var mode = (byte)imageMode;
            var nL = (byte)(length % 256);
            var nH = (byte)(length / 256);

            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(new byte[] { ESC, Period, mode, nL, nH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Transmits peripheral device status.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 13. Peripheral Device Status Transmission - ESC u]</remarks>
        /// <returns></returns>
        public PIRITPeripheralDeviceStatus TransmitPeripheralDeviceStatus()
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            var response = ProtocolImplementation.ExecuteCommand(ESC, u, 0);
            if(response == null) return null;
            AssertBitMask(response,
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                false);

            var status = new PIRITPeripheralDeviceStatus
                             {
                                 DrawerOneClosed = response[0],
                                 DrawerTwoClosed = response[1],
                             };
            return status;
        }

        /// <summary>
        /// Transmits real-time full status.
        /// </summary>
        /// <returns></returns>
        public PIRITRealTimeFullStatus RealTimeFullStatusTransmission()
        {
            var printerStatus = RealTimePrinterStatusTransmission();
            if (printerStatus == null)
            {
                throw new PIRITDriverException("Нет связи с устройством");
            }
            var rs232CStatus = RealTimeRS232CBusyStatusTransmission();
            if (rs232CStatus == null)
            {
                throw new PIRITDriverException("Нет связи с устройством");
            }
            var errorStatus = RealTimeErrorStatusTransmission();
            if (errorStatus == null)
            {
                throw new PIRITDriverException("Нет связи с устройством");
            }
            var paperStatus = RealTimePaperStatusTransmission();
            if (paperStatus == null)
            {
                throw new PIRITDriverException("Нет связи с устройством");
            }
            return new PIRITRealTimeFullStatus(printerStatus, rs232CStatus, errorStatus, paperStatus);
        }

        /// <summary>
        /// Transmits real-time printer status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            var response = RealTimeStatusTransmission(PIRITStatusType.PrinterStatus);
            if(response == null) return null;
            var status = new PIRITRealTimePrinterStatus
                             {
                                 DrawerSignalHigh = response[2],
                                 OnlineStatus = !response[3],
                                 WaitingOnlineRecovery = response[5],
                             };
            return status;
        }

        /// <summary>
        /// Transmits real-time rs232 busy status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimeRS232CBusyStatus RealTimeRS232CBusyStatusTransmission()
        {
            var response = RealTimeStatusTransmission(PIRITStatusType.RS232CBusyStatus);
            if(response == null) return null;
            var status = new PIRITRealTimeRS232CBusyStatus
                             {
                                 CoverOpen = response[2],
                                 PaperCondition = response[5],
                                 ErrorCondition = response[6],
                             };
            return status;
        }

        /// <summary>
        /// Transmits real-time error status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            var response = RealTimeStatusTransmission(PIRITStatusType.ErrorStatus);
            if(response == null) return null;
            var status = new PIRITRealTimeErrorStatus
                             {
                                 MechanismErrorOccurred = response[2],
                                 AutoCutterErrorOccurred = response[3],
                                 UnrecoverableErrorOccurred = response[5],
                                 AutoRecoverableErrorOccurred = response[6],
                             };
            return status;
        }

        /// <summary>
        /// Transmits real-time paper status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimePaperStatus RealTimePaperStatusTransmission()
        {
            var response = RealTimeStatusTransmission(PIRITStatusType.PaperStatus);
            if(response == null) return null;
            var status = new PIRITRealTimePaperStatus
                             {
                                 PaperLow = response[2] || response[3],
                                 PaperOut = response[5] || response[6],
                             };
            return status;
        }

        protected BitArray RealTimeStatusTransmission(PIRITStatusType statusType)
        {
            var n = (byte)statusType;
            var response = ProtocolImplementation.ExecuteCommand(DLE, 4, n);
            if(response == null) return null;
            AssertBitMask(response,
                false,
                true,
                null,
                null,
                true,
                null,
                null,
                false);
            return response;
        }

        /// <summary>
        /// Sets human readable bar code characters printing position..
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / M.2 Select Bar-Code Human Readable Interpretation Characters - GS H]</remarks>
        /// <param name="position">The position.</param>
        public void SetPrintingPositionForHRICharacters(PIRITBarcodeHRIPrintingPosition position = PIRITBarcodeHRIPrintingPosition.None)
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(GS, H, (byte)position);
        }

        /// <summary>
        /// Sets the barcode module width.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / M.4 Select Bar Code Module Width - GS w]</remarks>
        /// <param name="size">The size.</param>
        public void SetBarcodeWidth(PIRITBarcodeHorizontalSize size = PIRITBarcodeHorizontalSize.Size3)
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(GS, w, (byte)size);
        }

        /// <summary>
        /// Sets the barcode height.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetBarcodeHeight(byte value = 162)
        {
            //[Source: 58/80-mm Printer / SERVICE MANUAL / D.4 COMMAND DETAIL LIST]
            ProtocolImplementation.SendCommand(GS, h, value);
        }

        /// <summary>
        /// Prints the natural size barcode.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="type">The barcode type.</param>
        public void PrintBarcodeV1(string barcode, PIRITBarcodeV1Type type)
        {
            ProtocolImplementation.SendCommand(new ByteArrayWriter(DefaultEncoding)
                .WriteByte(GS)
                .WriteByte(k)
                .WriteByte((byte)type)
                .WriteText(barcode)
                .WriteByte(0)
                .ToArray());
        }

        /// <summary>
        /// Prints the double wide barcode.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="type">The barcode type.</param>
        public void PrintBarcodeV2(string barcode, PIRITBarcodeV2Type type)
        {
            ProtocolImplementation.SendCommand(new ByteArrayWriter(DefaultEncoding)
                .WriteByte(GS)
                .WriteByte(k)
                .WriteByte((byte)type)
                .WriteByte((byte)barcode.Length)
                .WriteText(barcode)
                .ToArray());
        }

        /// <summary>
        /// Prints the QRCode.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="errorCorrectionLevel"></param>
        /// <param name="data"></param>
        public void PrintQRCode(PIRITQRCodeModuleWidth width = PIRITQRCodeModuleWidth.x3, PIRITQRCodeErrorCorrectionLevel errorCorrectionLevel = PIRITQRCodeErrorCorrectionLevel.L, params byte[] data)
        {
            SetModuleWidthOfQRCode(width);
            SpecifyQRCodeErrorCorrectionLevel(errorCorrectionLevel);
            StoreReceivedDataTo2DCodeDataStorageArea(data);
            Print2DCodeDataIn2DCodeDataStorageArea();
        }

        private void SetModuleWidthOfQRCode(PIRITQRCodeModuleWidth moduleWidth = PIRITQRCodeModuleWidth.x3)
        {
            const byte pL = 0x03;
            const byte pH = 0x00;
            const byte cn = 0x31;
            const byte fn = 0x43;
            var n = (byte)moduleWidth;

            ProtocolImplementation.SendCommand(GS, LeftParen, k, pL, pH, cn, fn, n);
        }

        private void SpecifyQRCodeErrorCorrectionLevel(PIRITQRCodeErrorCorrectionLevel errorCorrectionLevel)
        {
            const byte pL = 0x03;
            const byte pH = 0x00;
            const byte cn = 0x31;
            const byte fn = 0x45;
            var n = (byte)errorCorrectionLevel;

            ProtocolImplementation.SendCommand(GS, LeftParen, k, pL, pH, cn, fn, n);
        }

        private void StoreReceivedDataTo2DCodeDataStorageArea(byte[] data)
        {
            var length = 3 + data.Length;
            var pL = (byte)(length % 256);
            var pH = (byte)(length / 256);
            const byte cn = 0x31;
            const byte fn = 0x50;
            const byte m = 0x30;

            ProtocolImplementation.SendCommand(new byte[] { GS, LeftParen, k, pL, pH, cn, fn, m }.Concat(data).ToArray());
        }

        private void Print2DCodeDataIn2DCodeDataStorageArea()
        {
            const byte pL = 0x03;
            const byte pH = 0x00;
            const byte cn = 0x31;
            const byte fn = 0x51;
            const byte m = 0x30;

            ProtocolImplementation.SendCommand(GS, LeftParen, k, pL, pH, cn, fn, m);
        }

        protected static void AssertBitMask(BitArray source, params bool?[] responseMask)
        {
            for (var i = 0; i < responseMask.Length; i++)
            {
                var mask = responseMask[i];
                if (mask.HasValue)
                {
                    AssertBitMask(source, i, mask.Value);
                }
            }
        }

        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask)
        {
           AssertionHelper.AssertThat(source[bitIndex]).IsEqualTo(bitMask).Return<AssertionException>(StringExtensions.FillWith("PIRITDeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}", bitIndex, bitMask ? "ON" : "OFF"), null);
        }

        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(int codePage, string source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        protected void Buffer(Encoding encoding, string source)
        {
            ProtocolImplementation.SendCommand(StringExtensions.GetBytes(source, encoding));
        }
    }
}
