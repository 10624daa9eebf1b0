/*
 * Adapts the EPSON T88IV device driver to the IPrinterAdapter interface. The constructor builds
 * the driver over a protocol implementation, wraps the full real-time status in a cache, then
 * checks the link and sends setup commands. Every public status flag reads through that one cached
 * status, so a failed status query makes every sub-status null, which turns IsOnline false and
 * ErrorCondition true. The print methods translate PrinterFont, cut modes, graphics, barcodes and
 * QR codes into driver commands. The graphic, barcode and QR paths switch to center alignment,
 * then return to the left alignment that setup establishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV
{
    public class EpsonT88IVPrinterAdapter : IPrinterAdapter
    {
        #region  StatusManagement

        /// <summary>
        /// Command layer built in the constructor; every setup and print call, and the status query
        /// behind the cache, goes through it.
        /// </summary>
        protected EpsonT88IVDeviceDriver DeviceDriver { get; set; }

        /// <summary>
        /// Built with a 500 ms interval and InitializePrinterFullStatusCache as its value source;
        /// every status getter below reads its Value.
        /// </summary>
        protected DataCache<EpsonT88IVRealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        #endregion

        #region Statuses

        protected EpsonT88IVRealTimeFullStatus CurrentPrinterFullStatus
        {
            get { return CurrentPrinterFullStatusCache.Value; }
        }

        /// <summary>
        /// Each sub-status getter yields null when the cached full status is null, so the flags
        /// below null-check before reading a field.
        /// </summary>
        protected EpsonT88IVRealTimePrinterStatus CurrentPrinterStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null; }
        }

        protected EpsonT88IVRealTimeOfflineStatus CurrentOfflineStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.OfflineStatus : null; }
        }

        protected EpsonT88IVRealTimeErrorStatus CurrentErrorStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null; }
        }

        protected EpsonT88IVRealTimePaperStatus CurrentPaperStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null; }
        }

        #endregion

        #region Status Properties

        public bool IsReady
        {
            // Depends on ErrorCondition, so a failed status query also makes the printer not
            // ready.
            get { return !ErrorCondition && !IsPrinting; }
        }

        public bool ErrorCondition
        {
            get
            {
                // Any single flag raises the condition; an open cover counts through PaperFixated,
                // and a missing status counts through IsOnline.
                bool output = !IsOnline || !PaperFixated || KnifeError ||
                            Jammed || PaperOut || UnrecoverableError || AutoRecoverableError;

                return output;
            }
        }

        public bool IsPrinting
        {
            get { return false; }
        }

        public bool IsOnline
        {
            // Online here means only that the last status query produced all four sub-statuses.
            get { return CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; }
        }

        public bool PaperFixated
        {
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
            get { return CurrentOfflineStatus != null && CurrentOfflineStatus.CoverOpen; }
        }

        public bool CashDrawerOpen
        {
            // The drawer is reported open when the drawer signal is low; with no status it reports
            // closed.
            get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh; }
        }

        public bool PaperNearEnd
        {
            get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; }
        }

        #endregion

        /// <summary>
        /// Order matters: the driver must exist before the cache, whose initializer calls it, and
        /// both must exist before InitializeState_Internal sends commands.
        /// </summary>
        public EpsonT88IVPrinterAdapter(EpsonT88IVProtocolImplementation protocolImplementation)
        {
            DeviceDriver = new EpsonT88IVDeviceDriver(protocolImplementation);
            CurrentPrinterFullStatusCache = new DataCache<EpsonT88IVRealTimeFullStatus>(intervalMilliseconds: 500, valueInitializer: InitializePrinterFullStatusCache);

            InitializeState_Internal();
        }

        #region Status Initializing

        /// <summary>
        /// Value source for the status cache: any exception from the driver is logged and turned
        /// into null, so status reads do not throw here and a lost link shows up as IsOnline false.
        /// </summary>
        protected EpsonT88IVRealTimeFullStatus InitializePrinterFullStatusCache()
        {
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

        #endregion

        /// <summary>
        /// Queries the printer status first and throws EpsonT88IVDriverException on null, so no
        /// setup command goes to an unresponsive port; the exception escapes the constructor.
        /// </summary>
        protected void InitializeState_Internal()
        {
            var printerStatus = DeviceDriver.RealTimePrinterStatusTransmission();
            if (printerStatus == null)
                throw new EpsonT88IVDriverException(message: "Нет связи с устройством");

            // InitializePrinter runs before the settings below, which fix layout, code page PC866
            // with the USA character set, font A and barcode/HRI options; the print methods rely
            // on the left justification and font A set here.
            DeviceDriver.InitializePrinter();
            DeviceDriver.CancelKanjiCharacterMode();

            DeviceDriver.SetPrintingAreaWidth(n: 65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(x: 0, y: 0);
            DeviceDriver.SetCharacterRightSideSpacing(n: 0);
            DeviceDriver.SetLeftMargin(n: 0);
            DeviceDriver.SetLineSpacing(n: 30);
            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.LeftAligned);

            DeviceDriver.SelectCharacterCodeTable(characterCodeTable: EpsonT88IVCharacterCodeTable.Codepage_PC866);
            DeviceDriver.SelectInternationalCharacterSet(characterSet: EpsonT88IVCharacterSet.USA);
            DeviceDriver.SelectCharacterFont(characterFont: EpsonT88IVFont.A);

            DeviceDriver.SetBarcodeHeight(value: 76);
            DeviceDriver.SetBarcodeWidth(size: EpsonT88IVBarcodeHorizontalSize.Size2);
            DeviceDriver.SelectFontForHRICharacters(font: EpsonT88IVFont.A);
            DeviceDriver.SetPrintingPositionForHRICharacters(position: EpsonT88IVBarcodeHRIPrintingPosition.Below);

            DeviceDriver.MakeBeep();
        }

        /// <summary>
        /// Reports the dot geometry for each PrinterFont, mirroring the modes PrintFontString
        /// selects: 12x24 plain, 24x48 for double high and wide, 24x24 for double wide only, and
        /// plain for any other font. On the 504-dot width that gives 42 plain or 21 wide characters
        /// a line.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            const ushort pageWidth = 504;
            const byte regularCharWidth = 12;
            const byte regularRowHeight = 24;

            // Doubling stays within byte range, giving 24 and 48.
            var largeCharWidth = (byte)(regularCharWidth * 2);
            var largeRowHeight = (byte)(regularRowHeight * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(printableAreaWidth: pageWidth, characterWidth: regularCharWidth, characterHeight: regularRowHeight);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(printableAreaWidth: pageWidth, characterWidth: largeCharWidth, characterHeight: largeRowHeight);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(printableAreaWidth: pageWidth, characterWidth: largeCharWidth, characterHeight: regularRowHeight);

                default:
                    return new FontSettings(printableAreaWidth: pageWidth, characterWidth: regularCharWidth, characterHeight: regularRowHeight);
            }
        }

        /// <summary>
        /// Every branch ends with plain mode in force: the plain cases set it before printing, and
        /// the enlarged cases reset it after the line feed, so later text is not enlarged.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: false, doubleWide: false, underlined: false);
                    DeviceDriver.Buffer(source: text);
                    DeviceDriver.PrintAndLineFeed();
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: true, doubleWide: true, underlined: false);
                    DeviceDriver.Buffer(source: text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: false, doubleWide: false, underlined: false);
                    break;

                // BOLD is rendered as double width only, matching the 24x24 size ReadFontSettings
                // gives it.
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: false, doubleWide: true, underlined: false);
                    DeviceDriver.Buffer(source: text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: false, doubleWide: false, underlined: false);
                    break;

                default:
                    DeviceDriver.SelectPrintModes(characterFont: EpsonT88IVFont.A, emphasized: false, doubleHigh: false, doubleWide: false, underlined: false);
                    DeviceDriver.Buffer(source: text);
                    DeviceDriver.PrintAndLineFeed();
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.PrintAndFeedNLines(n: linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.PrintAndFeedNDotRows(n: rowsCount);
        }

        /// <summary>
        /// Maps the cut mode one to one; any other PrinterCutMode value throws
        /// NotSupportedException.
        /// </summary>
        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(cutMode: EpsonT88IVCutMode.FullCut);
                    break;

                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(cutMode: EpsonT88IVCutMode.PartialCut);
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same mapping as PerformKnifeCut, but with the feed-then-cut variants of the cut command.
        /// </summary>
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(cutMode: EpsonT88IVCutMode.FeedAndFullCut);
                    break;

                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(cutMode: EpsonT88IVCutMode.FeedAndPartialCut);
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Target width handed to graphic.Normalize in PrintGraphic.
        /// </summary>
        public virtual int GetGraphicLineWidth()
        {
            return 64;
        }

        /// <summary>
        /// Builds a raster image from the normalized rows: each row is zero-padded to the widest
        /// row's byte length, each byte goes through the Reverse extension, and rows are joined top
        /// to bottom. Example: rows of 3 and 5 bytes give width 5, height 2 and 10 data bytes. An
        /// empty graphic makes Max throw InvalidOperationException.
        /// </summary>
        public virtual void PrintGraphic(IGraphic graphic)
        {
            var graphicNormalized = graphic.Normalize(GetGraphicLineWidth());
            var data = graphicNormalized.ToArray();
            var imageWidth = data.Max(x => x.Length);
            var linesCount = data.Length;
            var imageData = data.Aggregate<byte[], List<byte>>(new List<byte>(), (current, x) =>
            {
                // Padding bytes stay zero at the end of the row, so shorter rows print blank on
                // the right.
                var line = new byte[imageWidth];
                x.CopyTo(line, 0);

                for (int k = 0; k < line.Length; k++)
                {
                    line[k] = line[k].Reverse();
                }

                current.AddRange(line);
                return current;
            }).ToArray();

            // Centering applies only to the image; left alignment is restored afterwards to match
            // the setup state.
            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.CenterAligned);

            DeviceDriver.PrintRasterBitImage(imageMode: EpsonT88IVRasterBitImageMode.Normal, width: imageWidth, height: linesCount,
                                             graphicData: imageData);

            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.LeftAligned);
        }

        /// <summary>
        /// Advertises every value listed in QRCodeScale.Values and QRCodeECCLevel.Values, which
        /// PrintQRCode converts by code.
        /// </summary>
        public Compabilities GetCompabilities()
        {
            return new Compabilities
                       {
                           QRCodeScales = new HashSet<DeviceDrivers.Enums.QRCodeScale>(DeviceDrivers.Enums.QRCodeScale.Values),
                           QRCodeECCLevels = new HashSet<DeviceDrivers.Enums.QRCodeECCLevel>(DeviceDrivers.Enums.QRCodeECCLevel.Values)
                       };
        }

        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.CenterAligned);

            // The barcode bytes become an unsigned number formatted to at least 12 digits with
            // leading zeros, so 123 becomes 000000000123, and are printed as EAN-13.
            DeviceDriver.PrintBarcodeV2(barcode: barcode.ToUInt64().ToString("000000000000"), type: EpsonT88IVBarcodeV2Type.JAN13_EAN13);

            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.LeftAligned);
        }

        public void PrintQRCode(byte[] data, DeviceDrivers.Enums.QRCodeECCLevel eccLevel, DeviceDrivers.Enums.QRCodeScale scale)
        {
            // Scale and error-correction level are converted by their Code into the driver's
            // enums; the QR model is always Model2.
            var modulewidth = scale.Code.Parse<EpsonT88IVQRCodeModuleWidth>();
            var errorCorrectionLevel = eccLevel.Code.Parse<EpsonT88IVQRCodeErrorCorrectionLevel>();

            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.CenterAligned);

            DeviceDriver.PrintQRCode(model: EpsonT88IVQRCodeModel.Model2, width: modulewidth, errorCorrectionLevel: errorCorrectionLevel, data: data);

            DeviceDriver.SelectJustification(justification: EpsonT88IVJustification.LeftAligned);
        }

        public void Dispose()
        {

        }
    }
}
