/*
 * Adapts a BIRCH BPT3B device driver to the IPrinterAdapter interface. The constructor checks the
 * link, sends a fixed sequence of setup commands and creates a status cache. Most state properties
 * derive from the cached full status. The print methods turn generic font, cut, graphic, barcode
 * and QR requests into driver command sequences. When a status fetch fails, the cached value is
 * null, so IsOnline is false, ErrorCondition is true and IsReady is false. Print methods that
 * switch to centered justification switch back to left afterwards, so text printing always resumes
 * from the left alignment chosen at startup.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;

#endregion

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B
{
    public class BirchBPT3BPrinterAdapter : IPrinterAdapter
    {
        #region Properties
        protected BirchBPT3BDeviceDriver DeviceDriver { get; set; }
        /// <summary>
        /// Holds the last full status. The constructor creates the cache with
        /// InitializePrinterFullStatusCache as its source, and every Current*Status property reads
        /// through its Value.
        /// </summary>
        protected DataCache<BirchBPT3BRealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }
        protected BirchBPT3BRealTimeFullStatus CurrentPrinterFullStatus
        {
            get { return CurrentPrinterFullStatusCache.Value; }
        }
        /// <summary>
        /// Each sub-status getter returns null when the full status is null, so the state
        /// properties need only one null check per part.
        /// </summary>
        protected BirchBPT3BRealTimePrinterStatus CurrentPrinterStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null; }
        }
        protected BirchBPT3BRealTimeOfflineStatus CurrentOfflineStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.OfflineStatus : null; }
        }
        protected BirchBPT3BRealTimeErrorStatus CurrentErrorStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null; }
        }
        protected BirchBPT3BRealTimePaperStatus CurrentPaperStatus
        {
            get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null; }
        }
        #endregion
        #region State properties
        /// <summary>
        /// Состояние, в котором устройство может принимать любые команды
        /// </summary>
        public bool IsReady
        {
            get { return !ErrorCondition && !IsPrinting; }
        }

        /// <summary>
        /// Выставлено одно из состояний ошибки
        /// </summary>
        public bool ErrorCondition
        {
            // True when any status part is missing, the cover is open, the cutter or jam flag is
            // set, paper is out, or either the unrecoverable or the auto-recoverable error flag is
            // set. A status with only PaperLow set leaves it false, since PaperNearEnd is not part
            // of the test.
            get { return !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut && !UnrecoverableError) || AutoRecoverableError; }
        }

        /// <summary>
        /// Печатается чек или нет
        /// </summary>
        public bool IsPrinting
        {
            get { return false; }
        }

        /// <summary>
        /// Все статусы устройства получены
        /// </summary>
        public bool IsOnline
        {
            // After a failed status fetch all four parts read null, so this turns false and
            // ErrorCondition turns true.
            get { return CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; }
        }

        /// <summary>
        /// Крышка закрыта
        /// </summary>
        public bool PaperFixated
        {
            get { return !CoverOpen; }
        }

        /// <summary>
        /// Нож неисправен
        /// </summary>
        public bool KnifeError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred; }
        }

        /// <summary>
        /// Произошло замятие бумаги
        /// </summary>
        public bool Jammed
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred; }
        }

        /// <summary>
        /// Закончилась бумага
        /// </summary>
        public bool PaperOut
        {
            get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut; }
        }

        /// <summary>
        /// Состояние неисправимой ошибки, требующей перезагрузки
        /// </summary>
        public bool UnrecoverableError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableErrorOccurred; }
        }

        /// <summary>
        /// Состояние исправимой ошибки, выходящей из состояние ошибки после снятия причины (например, перегрева)
        /// </summary>
        public bool AutoRecoverableError
        {
            get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoRecoverableErrorOccurred; }
        }

        /// <summary>
        /// Крышка открыта
        /// </summary>
        public bool CoverOpen
        {
            get { return CurrentOfflineStatus != null && CurrentOfflineStatus.CoverOpen; }
        }

        /// <summary>
        /// Ящик открыт
        /// </summary>
        public bool CashDrawerOpen
        {
            // Reports the drawer as open when DrawerSignalHigh is false; with no status at all it
            // reports closed.
            get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh; }
        }

        /// <summary>
        /// Бумага заканчивается
        /// </summary>
        public bool PaperNearEnd
        {
            get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; }
        }

        #endregion
        #region Constructor
        public BirchBPT3BPrinterAdapter(BirchBPT3BDeviceDriver deviceDriver)
        {
            this.DeviceDriver = deviceDriver;
            // The cache is created before InitializeState_Internal runs, so status properties can
            // be read as soon as construction finishes.
            CurrentPrinterFullStatusCache = new DataCache<BirchBPT3BRealTimeFullStatus>(500, InitializePrinterFullStatusCache);
            InitializeState_Internal();
        }
        protected BirchBPT3BRealTimeFullStatus InitializePrinterFullStatusCache()
        {
            // Any exception from the driver is logged at trace and error level and swallowed.
            // Returning null makes the state properties report offline instead of throwing.
            try { return DeviceDriver.RealTimeFullStatusTransmission(); }
            catch (Exception e)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(e);
                return null;
            }
        }
        protected void InitializeState_Internal()
        {
            //Проверяем наличие связи
            BirchBPT3BRealTimePrinterStatus result = DeviceDriver.RealTimePrinterStatusTransmission();
            // A null reply to the printer-status request aborts construction with
            // BirchBPT3BDriverException before any setup command is sent.
            if (result == null) { throw new BirchBPT3BDriverException("Нет связи с устройством"); }
            //Выполняем команды инициализации
            DeviceDriver.InitializePrinter();
            DeviceDriver.CancelKanjiCharacterMode();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);

            DeviceDriver.SetLineSpacing(30);
            DeviceDriver.SelectJustification(BirchBPT3BJustification.LeftAligned);
            DeviceDriver.SelectCharacterCodeTable(BirchBPT3BCharacterCodeTable.Codepage_PC866);
            DeviceDriver.SelectInternationalCharacterSet(BirchBPT3BCharacterSet.USA);
            DeviceDriver.SelectCharacterFont(BirchBPT3BFont.A);

            // Barcode height, width, and the font and position of the human-readable text are set
            // once here, so PrintBarcode only sends the data.
            DeviceDriver.SetBarcodeHeight(76);
            DeviceDriver.SetBarcodeWidth(BirchBPT3BBarcodeHorizontalSize.Size2);
            DeviceDriver.SelectFontForHRICharacters(BirchBPT3BFont.A);
            DeviceDriver.SetPrintingPositionForHRICharacters(BirchBPT3BBarcodeHRIPrintingPosition.Below);
            DeviceDriver.MakeBeep(1,1);
        }

        #endregion

        /// <summary>
        /// Every font reports the same first value, 576. TOTAL and BOLD double the second value
        /// from 12 to 24. TOTAL also doubles the third value from 24 to 48, while BOLD keeps it at
        /// 24. Unlisted fonts fall back to the NORMAL values.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            var lw = (ushort)576;
            var normalHW = (byte)12;
            var normalFH = (byte)24;

            var wideHW = (byte)(normalHW * 2);
            var wideFH = (byte)(normalFH * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(lw, normalHW, normalFH);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(lw, wideHW, wideFH);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(lw, wideHW, normalFH);

                default:
                    return new FontSettings(lw, normalHW, normalFH);
            }
        }

        public void PrintFontString(PrinterFont font, String text)
        {
            // Each branch selects print modes, buffers the text and prints it with a line feed.
            // TOTAL and BOLD reset the modes to plain afterwards, so the next line is not printed
            // wide or emphasized.
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, false, false, false);//font a, no shrink, nowide, no emph, no double strike)
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, true, true, false);//font a, no shrink, wide, emph, no double strike)
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, false, false, false);
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, false, true, false);//font a, no shrink, nowide, emph, no double strike)
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, false, false, false);
                    break;
                default:
                    DeviceDriver.SelectPrintModes(BirchBPT3BFont.A, false, false, false, false);//font a, no shrink, nowide, no emph, no double strike)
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
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BirchBPT3BCutMode.PartialCut, 0);
                    break;
                // Any cut mode other than the two listed throws NotSupportedException before
                // anything is sent to the driver.
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Differs from PerformKnifeCut only in the driver cut mode, FeedAndPartialCut, which is
        /// sent with the same 0 argument.
        /// </summary>
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BirchBPT3BCutMode.FeedAndPartialCut, 0);
                    break;
                default: throw new NotSupportedException();
            }
        }

        public virtual int GetGraphicLineWidth()
        {
            return 64;
        }

        public virtual void PrintGraphic(IGraphic graphic)
        {
            // The graphic is normalized to the width from GetGraphicLineWidth before its lines are
            // measured.
            var graphic2 = graphic.Normalize(GetGraphicLineWidth());
            var lines = graphic2.ToArray();
            // If there are no lines, Max throws InvalidOperationException, so nothing is sent to
            // the device.
            var imageWidth = lines.Max(x => x.Length);
            var imageHeight = lines.Length;
            // Each line is copied into a zero-filled buffer of imageWidth bytes, so shorter lines
            // are padded with zeros on the right. Every byte is then passed through
            // ByteHelper.Reverse. For example, lines of 3 and 5 bytes give imageWidth 5 and 10
            // bytes in total, laid out row after row.
            var imageBytes = lines.Aggregate(new List<byte>(), (current, x) =>
            {
                var bytes = new byte[imageWidth];
                x.CopyTo(bytes, 0);
                for (int i = 0; i < bytes.Length; i++) bytes[i] = ByteHelper.Reverse(bytes[i]);
                current.AddRange(bytes);
                return current;
            }).ToArray();


            
            // The image is printed centered, then justification goes back to the left baseline set
            // during initialization.
            DeviceDriver.SelectJustification(BirchBPT3BJustification.CenterAligned);
            DeviceDriver.PrintRasterBitImage(BirchBPT3BRasterBitImageMode.Normal, imageWidth, imageHeight, imageBytes);
            DeviceDriver.SelectJustification(BirchBPT3BJustification.LeftAligned);
        }

        public Compabilities GetCompabilities()
        {
            // Advertises every value of QRCodeScale and QRCodeECCLevel; PrintQRCode maps the
            // chosen ones onto driver enums by their Code.
            return new Compabilities
                       {
                           QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values),
                           QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values)
                       };
        }

        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.SelectJustification(BirchBPT3BJustification.CenterAligned);
            // The barcode bytes become one unsigned number formatted with at least 12 digits, so
            // 123 is sent as "000000000123" with type JAN13/EAN13.
            DeviceDriver.PrintBarcodeV2(barcode.ToUInt64().ToString("000000000000"), BirchBPT3BBarcodeV2Type.JAN13_EAN13);
            DeviceDriver.SelectJustification(BirchBPT3BJustification.LeftAligned);
        }

        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            // The scale and the correction level are matched to the driver's enums by their Code
            // strings through EnumHelper.Parse.
            var moduleWidth = EnumHelper.Parse<BirchBPT3BQRCodeModuleWidth>(scale.Code);
            var level = EnumHelper.Parse<BirchBPT3BQRCodeErrorCorrectionLevel>(eccLevel.Code);

            DeviceDriver.SelectJustification(BirchBPT3BJustification.CenterAligned);
            DeviceDriver.PrintQRCode(moduleWidth, level, data);
            DeviceDriver.SelectJustification(BirchBPT3BJustification.LeftAligned);
        }


        public void Dispose() { }
    }
}
