/*
 * Drives a PIRIT receipt printer through a device driver wrapper. The constructor validates the
 * font choice, sets the paper geometry and sends a setup command sequence, so building the adapter
 * already talks to the printer. Status flags come from one full real-time status held in a
 * DataCache. When a status read fails the cache holds null, every sub-status reads as null,
 * IsOnline turns false and ErrorCondition turns true. Text, cuts, barcodes and QR codes map
 * abstract options onto PIRIT commands, and justification and print modes are set back to their
 * defaults afterward. PrintGraphic turns a byte raster into bands 24 dots high.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Comparasion;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses;
using System.Linq;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT
{
    public class PIRITPrinterAdapter : IPrinterAdapter, IDisposable
    {
        /// <summary>
        /// Font read back from the driver after initialization; supplies the character metrics and
        /// the MoreWidth/MoreHeight flags sent with every print-mode change.
        /// </summary>
        private PIRITFont actualFont;
        /// <summary>
        /// Raster width in dots: 512 for 80 mm paper, 336 for 57 mm; GetGraphicLineWidth divides it
        /// by 8.
        /// </summary>
        private ushort _actualPixelsPerRow;
        /// <summary>
        /// Width passed to every FontSettings: 570 for 80 mm paper, 400 for 57 mm.
        /// </summary>
        private ushort _printableAreaWidth;
        /// <summary>
        /// Kept so PrintGraphic can restore the configured line spacing after it prints with zero
        /// spacing.
        /// </summary>
        private PIRITPrinterAdapterConfiguration _configuration;

        protected PIRITDeviceDriverWrapper DeviceDriver { get; set; }
        /// <summary>
        /// Built with 500 and InitializePrinterFullStatusCache as its refresh function; its Value
        /// is null whenever that function caught an error.
        /// </summary>
        protected DataCache<PIRITRealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }
        protected PIRITRealTimeFullStatus CurrentPrinterFullStatus
        {
            get { return CurrentPrinterFullStatusCache.Value; }
        }
        protected PIRITRealTimePrinterStatus CurrentPrinterStatus
        {
            // This getter and the three below return null when the full status is null, and the
            // flag properties treat null as "flag not set".
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null; }
        }
        protected PIRITRealTimeRS232CBusyStatus CurrentRS232CBusyStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.RS232CBusyStatus : null; }
        }
        protected PIRITRealTimeErrorStatus CurrentErrorStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null; }
        }
        protected PIRITRealTimePaperStatus CurrentPaperStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null;}
        }

        public bool IsReady
        {
            // IsPrinting returns false, so readiness reduces to the absence of an error condition.
            get { return !ErrorCondition
                && !IsPrinting; }
        }

        public bool ErrorCondition
        {
            get
            {
                // With no status at all, IsOnline is false, so this returns true even though the
                // individual flags read false.
                return !IsOnline
                    || !PaperFixated
                    || KnifeError
                    || Jammed
                    || PaperOut
                    || UnrecoverableError
                    || AutoRecoverableError;
            }
        }

        public bool IsPrinting
        {
            get { return false; }
        }

        public bool IsOnline
        {
            // Online means only that all four sub-statuses were received;
            // PrinterStatus.OnlineStatus is not consulted.
            get { return CurrentPrinterStatus != null && CurrentRS232CBusyStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; }
        }

        public bool PaperFixated
        {
            // With no status, CoverOpen reads false, so PaperFixated reads true.
            get { return !CoverOpen; }
        }

        public bool KnifeError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred; }
        }

        public bool Jammed
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred; }
        }

        public bool PaperOut
        {
            get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut; }
        }

        public bool UnrecoverableError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableErrorOccurred; }
        }

        public bool AutoRecoverableError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoRecoverableErrorOccurred; }
        }

        public bool CoverOpen
        {
            get { return CurrentRS232CBusyStatus != null && CurrentRS232CBusyStatus.CoverOpen; }
        }

        public bool CashDrawerOpen
        {
            // The drawer counts as open when the drawer signal is not high; with no status it
            // reads as closed.
            get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh; }
        }

        public bool PaperNearEnd
        {
            get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; }
        }

        #region ctor

        public PIRITPrinterAdapter(PIRITPrinterAdapterConfiguration configuration)
        {
            // The wrapper must be set in the configuration before construction, because
            // initialization uses it at once.
            DeviceDriver = configuration.DeviceDriver;
            _configuration = configuration;
            CurrentPrinterFullStatusCache = new DataCache<PIRITRealTimeFullStatus>(500D, InitializePrinterFullStatusCache);
            // Runs in the constructor, so an out-of-range font number makes construction throw
            // before any printer command is sent.
            InitializeState_Internal(configuration);
        }

        #endregion

        protected PIRITRealTimeFullStatus InitializePrinterFullStatusCache()
        {
            // Any exception during the status request is logged and turned into null, so status
            // properties never throw because of communication errors.
            try
            {
                return DeviceDriver.RealTimeFullStatusTransmission();
            }
            catch (Exception ex)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(ex);
                return null;
            }
        }

        protected void InitializeState_Internal(PIRITPrinterAdapterConfiguration configuration)
        {
            // An explicit FontNumber must be 1 to 4, otherwise DriverException is thrown; 0 or 5
            // both fail.
            if (configuration.FontNumber.HasValue)
            {
                if (!configuration.FontNumber.Value.IsBetween((byte)1, (byte)4))
                    throw new DeviceDrivers.Exceptions.DriverException("Номер шрифта должен быть в диапазоне от 1 до 4");

                DeviceDriver.Font = PIRITFont.GetByNumber(configuration.FontNumber.Value);
            }
            else
            {
                // Without a number the font is chosen by size: 13 by 24 for 80 mm paper and 10 by
                // 20 for 57 mm.
                DeviceDriver.Font = configuration.Use80mmPaper ? PIRITFont.GetBySize(13, 24) : PIRITFont.GetBySize(10, 20);
            }
            
            _actualPixelsPerRow = (ushort)(configuration.Use80mmPaper ? 512 : 336);
            _printableAreaWidth = (ushort) (configuration.Use80mmPaper ? 570 : 400);

            // Read back after the driver assignment, so metrics reflect whatever font object the
            // driver holds.
            actualFont = DeviceDriver.Font;

            // Reset and clear come first so the settings that follow are not overwritten by the
            // reset.
            DeviceDriver.InitializePrinter();
            DeviceDriver.ClearPrinter();
            DeviceDriver.SetLineSpacing(configuration.LineSpacing);
            DeviceDriver.SelectJustification(PIRITJustification.LeftAligned);
            DeviceDriver.SetBarcodeHeight(76);
            DeviceDriver.SetBarcodeWidth(PIRITBarcodeHorizontalSize.Size2);
            DeviceDriver.SetPrintingPositionForHRICharacters(PIRITBarcodeHRIPrintingPosition.Below);
            DeviceDriver.SelectPaperSize(configuration.Use80mmPaper ? PIRITPaperSize.Use80mmPaper : PIRITPaperSize.Use57mmPaper);
            DeviceDriver.GenerateTone();
        }

        /// <summary>
        /// Derives metrics from the current font. TOTAL doubles width and height, and BOLD doubles
        /// only the width. With a 13 by 24 font, TOTAL gives 26 by 48 and BOLD gives 26 by 24. The
        /// width always stays the printable area width.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            var normalWidth = actualFont.Width;
            var normalHeight = actualFont.Height;

            var doubledWidth = (byte)(normalWidth * 2);
            var doubledHeight = (byte)(normalHeight * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(_printableAreaWidth, normalWidth, normalHeight);
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(_printableAreaWidth, doubledWidth, doubledHeight);
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(_printableAreaWidth, doubledWidth, normalHeight);
                default:
                    return new FontSettings(_printableAreaWidth, normalWidth, normalHeight);
            }
        }

        /// <summary>
        /// Every call passes the font's MoreWidth and MoreHeight so the base size is kept. TOTAL
        /// sets the fourth and fifth flags, while BOLD sets only the fifth. Emphasized styles are
        /// set back to plain after printing.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, true, true);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, false, false);
                    break;
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, false, true);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, false, false);
                    break;
                default:
                    DeviceDriver.SelectPrintModes(actualFont.MoreWidth, actualFont.MoreHeight, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.FeedNPrintLines(linesCount);
        }


        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.FeedNDotRows(rowsCount);
        }


        /// <summary>
        /// Any cut mode other than FullCut or PartialCut throws NotSupportedException.
        /// </summary>
        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(PIRITCutMode.FullCut, 0);
                    break;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(PIRITCutMode.PartialCut, 0);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Uses the feed-and-cut PIRIT modes; unsupported modes throw as in PerformKnifeCut.
        /// </summary>
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(PIRITCutMode.FeedAndFullCut, 0);
                    break;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(PIRITCutMode.FeedAndPartialCut, 0);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        public virtual int GetGraphicLineWidth()
        {
            // Line width in bytes: 512 / 8 = 64 for 80 mm paper, 336 / 8 = 42 for 57 mm.
            return _actualPixelsPerRow / 8;
        }

        public virtual void PrintGraphic(DeviceDrivers.Drivers.Storage.IGraphic graphic)
        {
            // Each normalized row is a byte array; bits are expanded per byte in
            // BinaryHelper.ToBitArray order.
            var steppedBitArrays = graphic.Normalize(GetGraphicLineWidth()).ToArray();
            var convertedBitArrays = new bool[steppedBitArrays.Length][];

            for (int i = 0; i < steppedBitArrays.Length; i++)
            {
                byte[] line = steppedBitArrays[i];
                bool[] lineBitArray = new bool[line.Length * 8];

                for (int j = 0; j < line.Length; j++)
                {
                    var bitArray = BinaryHelper.ToBitArray(line[j]);
                    bitArray.CopyTo(lineBitArray, j * 8);
                }

                convertedBitArrays[i] = lineBitArray;
            }

            // xLength is the widest row in dots and yLength is the row count; a graphic with no
            // rows makes Max throw InvalidOperationException.
            var xLength = convertedBitArrays.Max(x => x.Length);
            var yLength = convertedBitArrays.Length;

            // Transposes the raster to rotatedArrays[x][y], one array per dot column, because the
            // bit-image command takes vertical column data.
            var rotatedArrays = new bool[xLength][];

            for (int i = 0; i < rotatedArrays.Length; i++)
            {
                rotatedArrays[i] = new bool[yLength];
            }

            for (int j = 0; j < convertedBitArrays.Length; j++)
            {
                var line = convertedBitArrays[j];

                for (int x = 0; x < xLength; x++)
                {
                    // Rows shorter than the widest one are padded with blank dots.
                    if (x < line.Length)
                    {
                        rotatedArrays[x][j] = line[x];
                    }
                    else
                    {
                        rotatedArrays[x][j] = false;
                    }
                }
            }

            // Zero line spacing makes consecutive 24-dot bands touch, and the image is centered.
            DeviceDriver.SetLineSpacing(0);
            DeviceDriver.SelectJustification(PIRITJustification.CenterAligned);

            // Number of bands rounded up: 48 rows give 2 bands, 50 rows give 3, and the last band
            // is padded with blank dots.
            var outerIterations = yLength % 24 == 0 ? (yLength / 24) : (yLength / 24 + 1);

            for (int countIterator = 0; countIterator < outerIterations; countIterator++)
            {
                var currentYOffset = (countIterator * 24);
                // Three bytes per column hold one 24-dot slice of a band.
                var picLines = new byte[rotatedArrays.Length * 3];

                var absoluteIterator = 0;
                for (int liIterator = 0; liIterator < rotatedArrays.Length; liIterator++)
                {
                    var line = rotatedArrays[liIterator];
                    var bitBuffer = new BitArray(8);

                    for (int i = 0; i < 24; i++)
                    {
                        // Dot i of the slice goes to index 7 - i % 8 of the current byte buffer,
                        // and dots past the last row are false.
                        bitBuffer[8 - i % 8 - 1] = i + currentYOffset < line.Length ? line[i + currentYOffset] : false;

                        // After every eighth dot the buffer becomes a byte, so each column yields
                        // three consecutive bytes in top-to-bottom order.
                        if ((i + 1) % 8 == 0)
                        {
                            picLines[absoluteIterator++] = BinaryHelper.ToByte(bitBuffer);
                        }
                    }
                }

                // Each band is sent in 24-dot double-density mode and printed before the next band
                // is built.
                DeviceDriver.SelectBitImageMode(PIRITBitImageMode.DoubleDensity24Dot, picLines);
                DeviceDriver.Print();
            }

            // Restores the configured spacing and left alignment that were changed for the image.
            DeviceDriver.SetLineSpacing(_configuration.LineSpacing);
            DeviceDriver.SelectJustification(PIRITJustification.LeftAligned);
        }

        public Compabilities GetCompabilities()
        {
            // Every known QR code scale and error-correction level is reported as supported.
            return new Compabilities
                   {
                       QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values),
                       QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values)
                   };
        }

        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.SelectJustification(PIRITJustification.CenterAligned);
            // The bytes are read as one UInt64 and zero-padded to at least 12 digits, so a value
            // of 123 prints as "000000000123" in EAN-13.
            DeviceDriver.PrintBarcodeV2(barcode.ToUInt64().ToString("000000000000"), PIRITBarcodeV2Type.JAN13_EAN13);
            DeviceDriver.SelectJustification(PIRITJustification.LeftAligned);
        }

        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            // The abstract scale and level codes are parsed by name into the PIRIT module-width
            // and correction-level enums.
            var moduleSize = EnumHelper.Parse<PIRITQRCodeModuleWidth>(scale.Code);
            var correctionLevel = EnumHelper.Parse<PIRITQRCodeErrorCorrectionLevel>(eccLevel.Code);

            DeviceDriver.SelectJustification(PIRITJustification.CenterAligned);
            DeviceDriver.PrintQRCode(moduleSize, correctionLevel, data);
            DeviceDriver.SelectJustification(PIRITJustification.LeftAligned);
        }

        public void Dispose()
        {
            
        }
    }
}
