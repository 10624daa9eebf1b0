/*
 * Adapts a Citizen CT-S310II device driver to the IPrinterAdapter interface. The constructor
 * builds the driver and a status cache, checks that the printer answers, and sends a fixed setup
 * sequence. Every state property is derived from one cached full-status snapshot. A failed status
 * read is logged and yields null, which makes IsOnline false and ErrorCondition true. The print
 * methods switch justification or print modes around each output and put back left alignment or
 * plain mode afterwards, so the next call starts from the setup state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.brasalor.Commons.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II
{
    public class CitizenCTS310IIPrinterAdapter : IPrinterAdapter, IDisposable
    {
        /// <summary> Расстояние от последней строчки, по которой проходит
        /// бумажный нож отрывателя, до самой дальней за текущим положением печатающей головки точки. </summary>
        private const byte EXACT_DISTANCE_TO_KNIFE_IN_DOTS = 0xB9;

        #region Variables
        /// <summary>
        /// Created in the constructor from the supplied protocol implementation; every printer
        /// command in this class goes through it.
        /// </summary>
        protected CitizenCTS310IIDeviceDriver DeviceDriver { get; set; }
        /// <summary>
        /// Built with 500 and InitializePrinterFullStatusCache as its source; the value may be null
        /// when the status read failed.
        /// </summary>
        protected DataCache<CitizenCTS310IIRealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        /// <summary> Текущий статус принтера. </summary>
        protected CitizenCTS310IIRealTimeFullStatus CurrentPrinterFullStatus
        {
            get
            {
                return CurrentPrinterFullStatusCache.Value;
            }
        }

        /// <summary> Текущий статус принтера. </summary>
        protected CitizenCTS310IIRealTimePrinterStatus CurrentPrinterStatus
        {
            get
            {
                // Each part property returns null when the snapshot is null, and the state
                // properties below treat a null part as false or offline.
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null;
            }
        }

        /// <summary> Текущий офлайн-статус принтера. </summary>
        protected CitizenCTS310IIRealTimeOfflineStatus CurrentOfflineStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.OfflineStatus : null;
            }
        }

        /// <summary> Текущий статус наличия ошибок принтера. </summary>
        protected CitizenCTS310IIRealTimeErrorStatus CurrentErrorStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null;
            }
        }

        /// <summary> Текущий статус бумаги принтера. </summary>
        protected CitizenCTS310IIRealTimePaperStatus CurrentPaperStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null;
            }
        }
        #endregion
        #region IPrinterAdapter implementation
        #region State Properties
        /// <summary>
        /// IsPrinting always returns false here, so this equals !ErrorCondition.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return !ErrorCondition && !IsPrinting;
            }
        }
        public bool ErrorCondition
        {
            get
            {
                // True when any required condition fails (offline, cover open, cutter error, paper
                // out, unrecoverable error) or when an auto-recoverable error is set; for example
                // a null snapshot makes IsOnline false and so this true.
                return !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut && !UnrecoverableError) || AutoRecoverableError;
            }
        }
        public bool IsPrinting
        {
            get
            {
                return false;
            }
        }
        public bool IsOnline
        {
            get
            {
                // Online here means only that all four parts of the status snapshot are present,
                // not the value of any flag inside them.
                return CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null;
            }
        }
        public bool PaperFixated
        {
            get
            {
                return !CoverOpen;
            }
        }
        public bool KnifeError
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred;
            }
        }
        public bool Jammed
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred;
            }
        }
        public bool PaperOut
        {
            get
            {
                return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut;
            }
        }
        public bool UnrecoverableError
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableErrorOccurred;
            }
        }
        public bool AutoRecoverableError
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.AutoRecoverableErrorOccurred;
            }
        }
        public bool CoverOpen
        {
            get
            {
                return CurrentOfflineStatus != null && CurrentOfflineStatus.CoverOpen;
            }
        }
        public bool CashDrawerOpen
        {
            get
            {
                // Reports the drawer open when the drawer signal is low; with no printer status it
                // reports closed.
                return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh;
            }
        }
        public bool PaperNearEnd
        {
            get
            {
                return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut;
            }
        }
        #endregion

        #region Capability Methods
        public CitizenCTS310IIPrinterAdapter(CitizenCTS310IIProtocolImplementation protocolImplementation)
        {
            DeviceDriver = new CitizenCTS310IIDeviceDriver(protocolImplementation);
            // The cache is set up before InitializeState_Internal runs, so status properties are
            // usable as soon as the constructor returns.
            CurrentPrinterFullStatusCache = new DataCache<CitizenCTS310IIRealTimeFullStatus>(500, InitializePrinterFullStatusCache);

            InitializeState_Internal();
        }
        /// <summary>
        /// Any exception from the status request is logged and replaced by null, so status reads
        /// never throw to the state properties; callers see the failure as offline.
        /// </summary>
        protected CitizenCTS310IIRealTimeFullStatus InitializePrinterFullStatusCache()
        {
            try
            {
                return DeviceDriver.RealTimeFullStatusTransmission();
            }
            catch (Exception exception)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(exception);
                return null;
            }
        }
        protected void InitializeState_Internal()
        {
            // A direct printer-status request, not the cache, decides whether the device answers;
            // null aborts construction with a driver exception before any setup command is sent.
            CitizenCTS310IIRealTimePrinterStatus printerStatus = DeviceDriver.RealTimePrinterStatusTransmission();
            if (printerStatus == null)
            {
                throw new CitizenCTS310IIDriverException("Нет связи с устройством");
            }

            // Reset first, then layout and character settings: widest printing area (65535), no
            // margins or extra spacing, line spacing 30, code page PC866, font A, barcode height
            // 76 and size 2 with HRI text below in font A; a beep ends the sequence.
            DeviceDriver.InitializePrinter();
            DeviceDriver.CancelKanjiCharacterMode();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(30);
            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.LeftAligned);
            DeviceDriver.SelectCharacterCodeTable(CitizenCTS310IICharacterCodeTable.Codepage_PC866);
            DeviceDriver.SelectInternationalCharacterSet(CitizenCTS310IICharacterSet.USA);
            DeviceDriver.SelectCharacterFont(CitizenCTS310IIFont.A);
            DeviceDriver.SetBarcodeHeight(76);
            DeviceDriver.SetBarcodeWidth(CitizenCTS310IIBarcodeHorizontalSize.Size2);
            DeviceDriver.SelectFontForHRICharacters(CitizenCTS310IIFont.A);
            DeviceDriver.SetPrintingPositionForHRICharacters(CitizenCTS310IIBarcodeHRIPrintingPosition.Below);
            DeviceDriver.MakeBeep();
        }
        #endregion

        /// <summary>
        /// Every font shares the 576 margin; small is 12x24 and big doubles both, so TOTAL gives
        /// 24x48 and BOLD gives 24 wide by 24 high; unknown fonts fall back to small.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            const UInt16 MARGIN = 576;
            const byte SMALL_FONT_WIDTH = 12;
            const byte SMALL_FONT_HEIGHT = 24;
            byte BIG_FONT_WIDTH = (byte)(12 * 2);
            byte BIG_FONT_HEIGHT = (byte)(24 * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(MARGIN, SMALL_FONT_WIDTH, SMALL_FONT_HEIGHT);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(MARGIN, BIG_FONT_WIDTH, BIG_FONT_HEIGHT);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(MARGIN, BIG_FONT_WIDTH, SMALL_FONT_HEIGHT);

                default:
                    return new FontSettings(MARGIN, SMALL_FONT_WIDTH, SMALL_FONT_HEIGHT);
            }
        }
        /// <summary>
        /// Each case selects a mode, buffers the text and prints it with a line feed; TOTAL and
        /// BOLD then select the plain mode again so that later text is unaffected.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, true, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, false, false, false);
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, false, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, false, false, false);
                    break;

                default:
                    DeviceDriver.SelectPrintModes(CitizenCTS310IIFont.A, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    break;
            }
        }
        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.PrintAndFeedNLines(linesCount);
        }
        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.PrintAndFeedNDotRows(rowsCount);
        }

        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.PerformFullKnifeCut();
                    break;

                case PrinterCutMode.PartialCut:
                    DeviceDriver.PerformPartialKnifeCut();
                    break;

                default:
                    throw new NotSupportedException();
            }
        }
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // Feeds the distance to the knife plus two dot rows (185 + 2 = 187, still within a
            // byte) before cutting, so the last printed line is past the blade.
            DeviceDriver.PrintAndFeedNDotRows(EXACT_DISTANCE_TO_KNIFE_IN_DOTS + 2);
            PerformKnifeCut(cutMode);
        }

        /// <summary> Получить ширину в пикселях графической строки. </summary>
        public virtual int GetGraphicLineWidth()
        {
            // Fixed line width to which PrintGraphic normalizes every image.
            return 64;
        }
        public virtual void PrintGraphic(IGraphic graphic)
        {
            // The graphic is normalized to the line width, then taken as an array of byte rows.
            IGraphic scaledGraphic = graphic.Normalize(GetGraphicLineWidth());

            byte[][] data = scaledGraphic.ToArray();

            // WARNING: этой функции пришлось переделать графику при выводе.
            // По наблюдениям ширина графики оказалась кратная 8.
            // Длины же нужно выводить побитово, поэтому нужно привести длины к ширине целевого графического массива.

            int imageWidth = data.Max(x => x.Length);   // width in bytes
            int imageHeight = data.Length;   // height in bits

            // Each row is copied into a zero-filled array of imageWidth bytes and each byte is
            // passed through ByteHelper.Reverse; for rows of 6 and 8 bytes, the width is 8 and the
            // first row gets two trailing zero bytes.
            byte[] bytes = data.Aggregate(new List<byte>(), (current, x) =>
            {
                var fixedLength = new byte[imageWidth];
                x.CopyTo(fixedLength, 0);

                for (var i = 0; i < fixedLength.Length; i++)
                {
                    fixedLength[i] = ByteHelper.Reverse(fixedLength[i]);
                }

                current.AddRange(fixedLength);
                return current;
            }).ToArray();

            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.CenterAligned);
            DeviceDriver.PrintRasterBitImage(CitizenCTS310IIRasterBitImageMode.Normal, imageWidth, imageHeight, bytes);
            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.LeftAligned);
            // Feeds the image height in dot rows, then 10 more; the byte cast keeps only the low
            // eight bits, so a height of 300 feeds 44.
            DeviceDriver.PrintAndFeedNDotRows((byte)imageHeight);
            DeviceDriver.PrintAndFeedNDotRows(10);
        }

        public Compabilities GetCompabilities()
        {
            // Advertises all QR scales and error-correction levels, and PrintQRCode accepts any of
            // them by their Code.
            return new Compabilities
            {
                QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values),
                QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values),
            };
        }
        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.CenterAligned);
            // The barcode bytes become one UInt64, formatted with at least 12 digits and
            // zero-padded (4607 becomes "000000004607"), then printed as EAN-13, centered.
            DeviceDriver.PrintBarcodeV2(ByteArrayExtensions.ToUInt64(barcode).ToString("000000000000"), CitizenCTS310IIBarcodeV2Type.JAN13_EAN13);
            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.LeftAligned);
        }
        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            // The scale and error-correction Codes are parsed by EnumHelper into the driver's
            // enums; this happens before any command is sent.
            CitizenCTS310IIQRCodeModuleWidth scaleValue = EnumHelper.Parse<CitizenCTS310IIQRCodeModuleWidth>(scale.Code);
 
            CitizenCTS310IIQRCodeErrorCorrectionLevel errorCorrectionValue = EnumHelper.Parse<CitizenCTS310IIQRCodeErrorCorrectionLevel>(eccLevel.Code);

            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.CenterAligned);
            DeviceDriver.PrintQRCode(CitizenCTS310IIQRCodeModel.Model2, scaleValue, errorCorrectionValue, data);
            DeviceDriver.SelectJustification(CitizenCTS310IIJustification.LeftAligned);
            DeviceDriver.PrintAndFeedNDotRows(10);
        }
        #endregion
        #region IDisposable Implementation
        /// <summary>
        /// Releases nothing; the driver and its protocol implementation are not disposed here.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
