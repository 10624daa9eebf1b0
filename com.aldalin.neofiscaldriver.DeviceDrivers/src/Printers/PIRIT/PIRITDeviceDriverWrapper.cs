using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses;
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT
{
    public class PIRITDeviceDriverWrapper
    {
        private readonly PIRITDeviceDriver deviceDriver;


        public PIRITDeviceDriverWrapper(PIRITProtocolImplementation protocolImplementation)
        {
            deviceDriver = new PIRITDeviceDriver(protocolImplementation);
        }

        public PIRITFont Font
        {
            get
            {
                return deviceDriver.Font;
            }

            set
            {
                deviceDriver.Font = value;
            }
        }

        /// <summary>
        /// On-demand method to clear the print buffer.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / G. Clearing Printer Buffers - ESC DLE]</remarks>
        public void ClearPrinter()
        {
            deviceDriver.ClearPrinter();
        }

        /// <summary>
        /// Cut full knife.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / D. Full Cut Command - ESC i]</remarks>
        public void PerformFullKnifeCut()
        {
            deviceDriver.PerformFullKnifeCut();
            System.Threading.Thread.Sleep(700);
        }

        /// <summary>
        /// Cut partial knife.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / D. Full Cut Command - ESC m]</remarks>
        public void PerformPartialKnifeCut()
        {
            deviceDriver.PerformPartialKnifeCut();
            System.Threading.Thread.Sleep(700);
        }

        /// <summary>
        /// Generate tone.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / E. Tone (Buzzer) - ESC BEL]</remarks>
        public void GenerateTone()
        {
            deviceDriver.GenerateTone();
        }

        /// <summary>
        /// Initializes the printer.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / A. Software Initialization and Power On]</remarks>
        public void InitializePrinter()
        {
            deviceDriver.InitializePrinter();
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
            deviceDriver.GeneratePulseToOpenCashDrawer(n, onTime, offTime);
            System.Threading.Thread.Sleep(700);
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
            deviceDriver.SelectCutModeAndCutPaper(cutMode, n);
            System.Threading.Thread.Sleep(700);
        }

        /// <summary>
        /// Prints the test form.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.1]</remarks>
        public void PrintTestForm()
        {
            deviceDriver.PrintTestForm();
        }

        /// <summary>
        /// Selects the default paper size.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.2]</remarks>
        public void SelectPaperSize(PIRITPaperSize paperSize)
        {
            deviceDriver.SelectPaperSize(paperSize);
        }

        /// <summary>
        /// Prints and feed paper for one line.
        /// </summary>
        public void PrintAndFeedPaperOneLine()
        {
            deviceDriver.PrintAndFeedPaperOneLine();
            System.Threading.Thread.Sleep(40);
        }

        /// <summary>
        /// Prints and carriages return.
        /// </summary>
        public void PrintAndCarriageReturn()
        {
            deviceDriver.PrintAndCarriageReturn();
            System.Threading.Thread.Sleep(40);
        }

        /// <summary>
        /// Feeds N print lines
        /// </summary>
        /// <param name="n">Specifies number of skipped lines.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.4]</remarks>
        public void FeedNPrintLines(byte n)
        {
            deviceDriver.FeedNPrintLines(n);
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Feeds N vertical motion units.
        /// </summary>
        /// <param name="n">Specifies number of vertical motion units to feed.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.5]</remarks>
        public void FeedNDotRows(byte n)
        {
            deviceDriver.FeedNDotRows(n);
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Prints buffered data.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / C.6]</remarks>
        public void Print()
        {
            deviceDriver.Print();
            System.Threading.Thread.Sleep(40);
        }

        /// <summary>
        /// Sets the line spacing to one sixth of an inch 
        /// </summary>
        public void SetLineSpacingToOneSixthOfAnInch()
        {
            deviceDriver.SetLineSpacingToOneSixthOfAnInch();
        }

        /// <summary>
        /// Sets the line spacing.
        /// </summary>
        /// <param name="n">The amount of the line spacing. It is specified as a vertical or horizontal motion unit value.</param>
        public void SetLineSpacing(byte n)
        {
            deviceDriver.SetLineSpacing(n);
        }

        /// <summary>
        /// Prints and feeds N lines.
        /// </summary>
        /// <param name="n">The number of vertical motion units (units of line space) to space. Range is [0..255]. Default is n=3 (equivalent to 72/180 inch or 4.445 mm).</param>
        public void PrintAndFeedNLines(byte n)
        {
            deviceDriver.PrintAndFeedNLines(n);
            System.Threading.Thread.Sleep(40);
        }

        /// <summary>
        /// Selects the default justification.
        /// </summary>
        /// <param name="justification">The pattern is the same as the printout (including printing density) when the defaults are set.</param>
        public void SelectJustification(PIRITJustification justification)
        {
            deviceDriver.SelectJustification(justification);
        }

        /// <summary>
        /// Selects the double wide characters.
        /// </summary>
        public void SelectDoubleWideCharacters()
        {
            deviceDriver.SelectDoubleWideCharacters();
        }

        /// <summary>
        /// Selects the single wide characters.
        /// </summary>
        public void SelectSingleWideCharacters()
        {
            deviceDriver.SelectSingleWideCharacters();
        }

        /// <summary>
        /// Selects the character size.
        /// </summary>
        /// <param name="charWidth">The horizontal size of the character.</param>
        /// <param name="charHeight">The vertical size of the character.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / K. Select Character Size - GS ! n]</remarks>
        public void SelectCharacterSize(PIRITCharWidth charWidth, PIRITCharHeight charHeight)
        {
            deviceDriver.SelectCharacterSize(charWidth, charHeight);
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
        public void SelectPrintModes(bool charWidth = false, bool charHeight = false, bool bold = false, bool doubleHigh = false, bool doubleWide = false)
        {
            deviceDriver.SelectPrintModes(charWidth, charHeight, bold, doubleHigh, doubleWide);
        }

        /// <summary>
        /// Selects the bit image mode.
        /// </summary>
        /// <param name="imageMode">The bit image mode.</param>
        /// <param name="graphicData">The graphic data.</param>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / L. Bit Image Command - ESC *]</remarks>
        public void SelectBitImageMode(PIRITBitImageMode imageMode, params byte[] graphicData)
        {
            deviceDriver.SelectBitImageMode(imageMode, graphicData);
        }

        /// <summary>
        /// Prints the extended image.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / L. Bit Image Command - ESC .]</remarks>
        /// <param name="imageMode">The image mode.</param>
        /// <param name="graphicData">The graphic data.</param>
        public void PrintExtendedImage(PIRITBitImageMode imageMode, params byte[] graphicData)
        {
            deviceDriver.PrintExtendedImage(imageMode, graphicData);
        }

        /// <summary>
        /// Transmits peripheral device status.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 13. Peripheral Device Status Transmission - ESC u]</remarks>
        /// <returns></returns>
        public PIRITPeripheralDeviceStatus TransmitPeripheralDeviceStatus()
        {
            return deviceDriver.TransmitPeripheralDeviceStatus();
        }

        /// <summary>
        /// Transmits real-time full status.
        /// </summary>
        /// <returns></returns>
        public PIRITRealTimeFullStatus RealTimeFullStatusTransmission()
        {
            return deviceDriver.RealTimeFullStatusTransmission();
        }

        /// <summary>
        /// Transmits real-time printer status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            return deviceDriver.RealTimePrinterStatusTransmission();
        }

        /// <summary>
        /// Transmits real-time rs232 busy status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimeRS232CBusyStatus RealTimeRS232CBusyStatusTransmission()
        {
            return deviceDriver.RealTimeRS232CBusyStatusTransmission();
        }

        /// <summary>
        /// Transmits real-time error status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            return deviceDriver.RealTimeErrorStatusTransmission();
        }

        /// <summary>
        /// Transmits real-time paper status.
        /// </summary>
        /// <returns></returns>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / 22. Real-time Status Transmission - DLE EOT]</remarks>
        public PIRITRealTimePaperStatus RealTimePaperStatusTransmission()
        {
            return deviceDriver.RealTimePaperStatusTransmission();
        }

        /// <summary>
        /// Sets human readable bar code characters printing position..
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / M.2 Select Bar-Code Human Readable Interpretation Characters - GS H]</remarks>
        /// <param name="position">The position.</param>
        public void SetPrintingPositionForHRICharacters(PIRITBarcodeHRIPrintingPosition position = PIRITBarcodeHRIPrintingPosition.None)
        {
            deviceDriver.SetPrintingPositionForHRICharacters(position);
        }

        /// <summary>
        /// Sets the barcode module width.
        /// </summary>
        /// <remarks>[Source: System Architecture for 80-mm Printer Series / M.4 Select Bar Code Module Width - GS w]</remarks>
        /// <param name="size">The size.</param>
        public void SetBarcodeWidth(PIRITBarcodeHorizontalSize size = PIRITBarcodeHorizontalSize.Size3)
        {
            deviceDriver.SetBarcodeWidth(size);
        }

        /// <summary>
        /// Sets the barcode height.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetBarcodeHeight(byte value = 162)
        {
            deviceDriver.SetBarcodeHeight(value);
        }

        /// <summary>
        /// Prints the natural size barcode.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="type">The barcode type.</param>
        public void PrintBarcodeV1(string barcode, PIRITBarcodeV1Type type)
        {
            deviceDriver.PrintBarcodeV1(barcode, type);
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Prints the double wide barcode.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="type">The barcode type.</param>
        public void PrintBarcodeV2(string barcode, PIRITBarcodeV2Type type)
        {
            deviceDriver.PrintBarcodeV2(barcode, type);
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Prints the QRCode.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="errorCorrectionLevel"></param>
        /// <param name="data"></param>
        public void PrintQRCode(PIRITQRCodeModuleWidth width = PIRITQRCodeModuleWidth.x3, PIRITQRCodeErrorCorrectionLevel errorCorrectionLevel = PIRITQRCodeErrorCorrectionLevel.L, params byte[] data)
        {
            deviceDriver.PrintQRCode(width, errorCorrectionLevel, data);
            System.Threading.Thread.Sleep(100);
        }

        public void Buffer(string source)
        {
            deviceDriver.Buffer(source);
        }

        public void Buffer(int codePage, string source)
        {
            deviceDriver.Buffer(codePage, source);
        }
    }
}
