/*
 * Adapts the printer driver to the IPrinterAdapter interface used by the cash register. Every
 * status property reads one dictionary of real-time statuses through DeviceRealTimeStatusesCache,
 * whose loader queries the driver once per status type; a null dictionary means no link, and then
 * every status reads as absent. The constructor builds the cache first and needs one successful
 * status read before it resets the printer to known settings, so a printer that does not answer
 * fails construction. The printing methods turn font styles, cut modes, images and barcodes into
 * driver calls, and those that change justification or print modes set them back to Default
 * afterwards so later lines are unaffected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328 {
    public class RongtaRP328PrinterAdapter : IPrinterAdapter, IDisposable {
        #region Private Properties

        private RongtaRP328DeviceDriver DeviceDriver { get; set; }

        /// <summary>
        /// Holds the latest set of real-time statuses; its Value comes from
        /// InitializeDeviceRealTimeStatusesCache and is null when the device did not answer.
        /// </summary>
        private IDataCache<IDictionary<RongtaRP328RealTimeStatusType, Data.Statuses.RealTime.IRongtaRP328RealTimeStatus>> DeviceRealTimeStatusesCache { get; set; }

        private IDictionary<RongtaRP328RealTimeStatusType, Data.Statuses.RealTime.IRongtaRP328RealTimeStatus> DeviceCurrentRealTimeStatuses => DeviceRealTimeStatusesCache.Value;

        /// <summary>
        /// Each Current*Status casts the matching dictionary entry to its concrete type and returns
        /// null when the whole dictionary is null, which the public flags below treat as the
        /// condition not being present.
        /// </summary>
        private Data.Statuses.RealTime.RongtaRP328RealTimePrinterStatus CurrentPrinterStatus => DeviceCurrentRealTimeStatuses != null ? (Data.Statuses.RealTime.RongtaRP328RealTimePrinterStatus) DeviceCurrentRealTimeStatuses[RongtaRP328RealTimeStatusType.PrinterStatus] : null;

        private Data.Statuses.RealTime.RongtaRP328RealTimeOfflineStatus CurrentOfflineStatus => DeviceCurrentRealTimeStatuses != null ? (Data.Statuses.RealTime.RongtaRP328RealTimeOfflineStatus) DeviceCurrentRealTimeStatuses[RongtaRP328RealTimeStatusType.OfflineStatus] : null;

        private Data.Statuses.RealTime.RongtaRP328RealTimeErrorStatus CurrentErrorStatus => DeviceCurrentRealTimeStatuses != null ? (Data.Statuses.RealTime.RongtaRP328RealTimeErrorStatus) DeviceCurrentRealTimeStatuses[RongtaRP328RealTimeStatusType.ErrorStatus] : null;

        private Data.Statuses.RealTime.RongtaRP328RealTimePaperStatus CurrentPaperStatus => DeviceCurrentRealTimeStatuses != null ? (Data.Statuses.RealTime.RongtaRP328RealTimePaperStatus) DeviceCurrentRealTimeStatuses[RongtaRP328RealTimeStatusType.PaperStatus] : null;

        #endregion

        #region Public Properties

        /// <summary>
        /// IsPrinting is always false here, so readiness depends only on ErrorCondition.
        /// </summary>
        public bool IsReady => !ErrorCondition && !IsPrinting;

        /// <summary>
        /// True when any required condition fails or a recoverable error is pending. Example:
        /// online, cover closed and no cutter, paper or unrecoverable error gives false; the same
        /// state with AutorecoverableError set gives true; a null status dictionary gives true
        /// because IsOnline is false.
        /// </summary>
        public bool ErrorCondition => !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut && !UnrecoverableError) || AutorecoverableError;

        public bool IsPrinting => false;

        /// <summary>
        /// Online means only that all four status kinds were read; no flag inside the offline
        /// status is checked.
        /// </summary>
        public bool IsOnline => CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null;

        public bool PaperFixated => !CoverOpen;

        public bool KnifeError => CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterError;

        public bool Jammed => CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterError;

        public bool PaperOut => CurrentPaperStatus != null && CurrentPaperStatus.PaperOut;

        public bool UnrecoverableError => CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableError;

        public bool AutorecoverableError => CurrentErrorStatus != null && CurrentErrorStatus.AutorecoverableError;

        public bool CoverOpen => CurrentOfflineStatus != null && CurrentOfflineStatus.PlatenOpen;

        /// <summary>
        /// The drawer counts as open when the drawer signal is not high.
        /// </summary>
        public bool CashDrawerOpen => CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh;

        public bool PaperNearEnd => CurrentPaperStatus != null && CurrentPaperStatus.PaperLow;

        #endregion

        #region Class Parametrized Constructors

        public RongtaRP328PrinterAdapter(RongtaRP328DeviceDriver deviceDriver) {
            DeviceDriver = deviceDriver;

            // Created before InitializeDeviceState, which reads DeviceCurrentRealTimeStatuses and
            // so triggers the first status load.
            DeviceRealTimeStatusesCache = new DataCache<IDictionary<RongtaRP328RealTimeStatusType, Data.Statuses.RealTime.IRongtaRP328RealTimeStatus>>(500, InitializeDeviceRealTimeStatusesCache);

            InitializeDeviceState();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Queries every status type in RongtaRP328RealTimeStatusType.Values in turn; if any query
        /// yields null or throws, the result is null rather than a partial dictionary, so callers
        /// see either a full set or no link.
        /// </summary>
        private IDictionary<RongtaRP328RealTimeStatusType, Data.Statuses.RealTime.IRongtaRP328RealTimeStatus> InitializeDeviceRealTimeStatusesCache() {
            try {
                var result = new Dictionary<RongtaRP328RealTimeStatusType, Data.Statuses.RealTime.IRongtaRP328RealTimeStatus>();
                foreach (var deviceRealTimeStatusType in RongtaRP328RealTimeStatusType.Values) {
                    var deviceRealTimeStatus = DeviceDriver.RealTimeStatusTransmission(deviceRealTimeStatusType);
                    if (deviceRealTimeStatus == null) {
                        return null;
                    }
                    result.Add(deviceRealTimeStatusType, deviceRealTimeStatus);
                }

                return result;
            }
            catch (Exception exception) {
                // The failure is logged and turned into null, so a failing status read shows up as
                // no link instead of an exception from the status getters.
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(exception);
                return null;
            }
        }

        private void InitializeDeviceState() {
            // The device must answer a full status read before any setup command is sent;
            // otherwise construction fails with the driver exception.
            if (DeviceCurrentRealTimeStatuses == null) {
                throw new Exceptions.RongtaRP328DriverException("Нет связи с устройством");
            }

            // Resets the printer and sets mode, area width, spacing, margin, justification, code
            // table, fonts and barcode defaults; the print methods return justification and print
            // modes to Default, so these values are the starting point for every receipt line.
            DeviceDriver.InitializePrinter();
            DeviceDriver.SelectStandardMode();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetRightSideCharacterSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(30);
            DeviceDriver.SelectJustification(Enums.RongtaRP328Justification.Default);
            DeviceDriver.SelectCharacterCodeTable(Enums.RongtaRP328CharacterCodeTable.Kazakhstan);
            DeviceDriver.SelectInternationalCharacterSet(Enums.RongtaRP328CharacterSet.Default);
            DeviceDriver.SelectCharacterFont(Enums.RongtaRP328Font.Default);
            DeviceDriver.SetBarcodePrintingLeftSpace(0);
            DeviceDriver.SetBarcodeHeight(76);
            DeviceDriver.SetBarcodeWidth(Enums.RongtaRP328BarcodeSize.Size2);
            DeviceDriver.SelectFontForHRICharacters(Enums.RongtaRP328Font.B);
            DeviceDriver.SetPrintingPositionForHRICharacters(Enums.RongtaRP328BarcodeHRIPrintingPosition.Below);
            DeviceDriver.MakeBeep(1, 1);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reports character metrics for the styles that PrintFontString produces: a line of 576
        /// (72 × 8), 12×24 for normal, 24×48 for TOTAL and 24×24 for BOLD. The cases mirror those
        /// of PrintFontString, so a style changed in one must be changed in the other; unknown
        /// fonts fall back to normal.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font) {
            const ushort CHAR_WIDTH_BYTES = 72 * 8;
            const byte WIDTH_SMALL_CHARS = 12;
            const byte HEIGHT_CHARS = 24;
            const byte WIDTH_BIG_CHARS = WIDTH_SMALL_CHARS * 2;
            const byte HEIGHT_BIG_CHARS = HEIGHT_CHARS * 2;

            switch (font) {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(CHAR_WIDTH_BYTES, WIDTH_SMALL_CHARS, HEIGHT_CHARS);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(CHAR_WIDTH_BYTES, WIDTH_BIG_CHARS, HEIGHT_BIG_CHARS);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(CHAR_WIDTH_BYTES, WIDTH_BIG_CHARS, HEIGHT_CHARS);

                default:
                    return new FontSettings(CHAR_WIDTH_BYTES, WIDTH_SMALL_CHARS, HEIGHT_CHARS);
            }
        }

        /// <summary>
        /// Each case prints the text as one line; the styled cases then set the print modes back to
        /// all-false so the next line starts plain. TOTAL sets the third and fourth flags, BOLD
        /// only the fourth, and unknown fonts print as NORMAL.
        /// </summary>
        public void PrintFontString(PrinterFont font, String text) {
            switch (font) {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, true, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, false, false, false);
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, false, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, false, false, false);
                    break;

                default:
                    DeviceDriver.SelectPrintModes(Enums.RongtaRP328Font.Default, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount) {
            DeviceDriver.PrintAndFeedNLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount) {
            DeviceDriver.PrintAndFeedNDotRows(rowsCount);
        }

        /// <summary>
        /// Only the partial cut modes are supported; any other mode throws NotSupportedException
        /// before anything is sent to the printer.
        /// </summary>
        public void PerformKnifeCut(PrinterCutMode cutMode) {
            switch (cutMode) {
                case PrinterCutMode.PartialCut:
                case PrinterCutMode.FullCut:
                    DeviceDriver.PerformPartialKnifeCut();
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Unlike PerformKnifeCut, this sends the combined select-mode-and-cut command with the
        /// feed-and-partial-cut mode and an argument of 0.
        /// </summary>
        public void PerformSafeKnifeCut(PrinterCutMode cutMode) {
            switch (cutMode) {
                case PrinterCutMode.PartialCut:
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(Enums.RongtaRP328CutMode.FeedAndPartialCut, 0);
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 72 is the width passed to Normalize when PrintGraphic prepares an image.
        /// </summary>
        public int GetGraphicLineWidth() {
            return 72;
        }

        public void PrintGraphic(com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage.IGraphic graphic) {
            var normalizedGraphic = graphic.Normalize(GetGraphicLineWidth());
            var graphicLines = normalizedGraphic.ToArray();

            // An empty graphic makes Max throw InvalidOperationException.
            var imageWidth = graphicLines.Max(x => x.Length);
            var imageHeight = graphicLines.Length;

            // Each row is copied into a zero-filled array as wide as the widest row, so the raster
            // block is rectangular: with rows of 70 and 72 bytes both become 72 bytes, the shorter
            // one ending in two zero bytes. The data sent totals imageWidth × imageHeight bytes.
            var graphicData = graphicLines.Aggregate(
                new List<byte>(),
                (current, x) => {
                    var graphicLine = new byte[imageWidth];
                    x.CopyTo(graphicLine, 0);
                    for (var index = 0; index < graphicLine.Length; index++) {
                        // Every byte is passed through ByteHelper.Reverse before being sent.
                        graphicLine[index] = ByteHelper.Reverse(graphicLine[index]);
                    }

                    current.AddRange(graphicLine);
                    return current;
                }
            ).ToArray();

            DeviceDriver.SetProcessIDResponse(50, 51, 52, 53);
            // The image is printed centered, and justification goes back to Default right after.
            DeviceDriver.SelectJustification(Enums.RongtaRP328Justification.CenterAligned);
            DeviceDriver.PrintRasterBitImage(Enums.RongtaRP328RasterBitImageMode.Normal, imageWidth, imageHeight, graphicData);
            DeviceDriver.SelectJustification(Enums.RongtaRP328Justification.Default);
            // The feed uses the image height cast to byte, so a height of 300 dots feeds 44 rows.
            DeviceDriver.PrintAndFeedNDotRows((byte) imageHeight);
        }

        public Compabilities GetCompabilities() {
            return new Compabilities();
        }

        public void PrintBarcode(byte[] barcode) {
            DeviceDriver.SelectJustification(Enums.RongtaRP328Justification.CenterAligned);
            // The barcode bytes are converted with ToUInt64 and formatted to at least twelve
            // digits with leading zeros, so 123 becomes 000000000123; longer values keep all their
            // digits.
            DeviceDriver.PrintBarcodeV1(Enums.RongtaRP328BarcodeV1Type.EAN13, barcode.ToUInt64().ToString("000000000000"));
            DeviceDriver.SelectJustification(Enums.RongtaRP328Justification.Default);
        }

        /// <summary>
        /// Releases nothing; the driver passed to the constructor is not disposed here.
        /// </summary>
        public void Dispose() { }

        #endregion
    }
}
