/*
 * Implements the generic printer adapter on top of SenorGTP180DeviceDriver. The constructor checks
 * that the device answers, then sends a fixed setup sequence; printing calls turn fonts, cuts,
 * bitmaps, barcodes and QR codes into driver commands. Device state comes from one cached
 * full-status snapshot, and every status property reads it through the Current* accessors, so a
 * failed refresh (a null snapshot) makes IsOnline false and ErrorCondition true. Methods that
 * change justification or line spacing for one job set them back to left alignment and spacing 30,
 * the values the setup sequence leaves, so later text prints as configured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180
{
    public class SenorGTP180PrinterAdapter : IPrinterAdapter, IDisposable
    {
        protected SenorGTP180DeviceDriver DeviceDriver { get; set; }

        /// <summary>
        /// Holds the latest full status; its loader is InitializePrinterFullStatusCache, which
        /// yields null instead of throwing when the query fails.
        /// </summary>
        protected DataCache<SenorGTP180RealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        protected SenorGTP180RealTimeFullStatus CurrentPrinterFullStatus
        {
            get { return CurrentPrinterFullStatusCache.Value; }
        }

        /// <summary>
        /// Each part accessor returns null when the snapshot is null, so the flag properties below
        /// guard with a null check and read false when data is missing.
        /// </summary>
        protected SenorGTP180RealTimePrinterStatus CurrentPrinterStatus
        {
            get { return (CurrentPrinterFullStatus != null) ? CurrentPrinterFullStatus.PrinterStatus : null; }
        }

        protected SenorGTP180RealTimeOfflineStatus CurrentOfflineStatus
        {
            get { return (CurrentPrinterFullStatus != null) ? CurrentPrinterFullStatus.OfflineStatus : null; }
        }

        protected SenorGTP180RealTimeErrorStatus CurrentErrorStatus
        {
            get { return (CurrentPrinterFullStatus != null) ? CurrentPrinterFullStatus.ErrorStatus : null; }
        }

        protected SenorGTP180RealTimePaperStatus CurrentPaperStatus
        {
            get { return (CurrentPrinterFullStatus != null) ? CurrentPrinterFullStatus.PaperStatus : null; }
        }

        #region Реализация от IPrinterAdapter

        /// <summary>
        /// With no snapshot this is false, because IsOnline fails and so ErrorCondition is true.
        /// </summary>
        public bool IsReady { get { return !ErrorCondition && !IsPrinting; } }

        /// <summary>
        /// True if any single fault holds; since every other flag reads false on a missing part, a
        /// missing snapshot shows up here only through IsOnline.
        /// </summary>
        public bool ErrorCondition
        {
            get { return !IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut || UnrecoverableError || AutoRecoverableError; }
        }

        /// <summary>Идет печать</summary>
        public bool IsPrinting { get { return false; } }

        /// <summary>Устройство работает в режиме онлайн</summary>
        public bool IsOnline { get { return CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; } }

        /// <summary>Чековая лента зафиксирована</summary>
        public bool PaperFixated { get { return !CoverOpen; } }

        /// <summary>Сработал нож отрезчика</summary>
        public bool KnifeError { get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterError; } }

        /// <summary>Замятие бумаги</summary>
        public bool Jammed { get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterError; } }

        /// <summary>Рулон бумаги закончился</summary>
        public bool PaperOut { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut; } }

        /// <summary>
        /// Both fault flags read false when the error part is missing, leaving that case to
        /// IsOnline.
        /// </summary>
        public bool UnrecoverableError { get { return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableError; } }

        public bool AutoRecoverableError { get { return CurrentErrorStatus != null && CurrentErrorStatus.AutoRecoverableError; } }

        /// <summary>Открыта крышка бумагопротяжного устройства</summary>
        public bool CoverOpen { get { return CurrentOfflineStatus != null && CurrentOfflineStatus.PlatenOpen; } }

        /// <summary>Открыта денежная ячейка</summary>
        public bool CashDrawerOpen { get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh; } }

        /// <summary>На рулоне бумаги осталось мало</summary>
        public bool PaperNearEnd { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; } }

        /// <summary>
        /// The driver and status cache are created before InitializeState_Internal runs; that
        /// method talks to DeviceDriver directly, so the constructor throws
        /// SenorGTP180DriverException when the first status query returns null.
        /// </summary>
        public SenorGTP180PrinterAdapter(SenorGTP180ProtocolImplementation protocolImplementation)
        {
            DeviceDriver = new SenorGTP180DeviceDriver(protocolImplementation);
            CurrentPrinterFullStatusCache = new DataCache<SenorGTP180RealTimeFullStatus>(500, InitializePrinterFullStatusCache);
            InitializeState_Internal();
        }

        /// <summary>
        /// Cache loader that asks the device for a full status in one call; any exception is logged
        /// at trace and error level and turned into null, which the state properties read as
        /// offline.
        /// </summary>
        protected SenorGTP180RealTimeFullStatus InitializePrinterFullStatusCache()
        {
            try
            {
                return DeviceDriver.RealTimeFullStatusTransmission();
            }
            catch (Exception e)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(e);

                return null;
            }
        }

        /// <summary>
        /// Connectivity is tested with one printer-status request before any setup command is sent,
        /// so a silent device fails before configuration starts.
        /// </summary>
        protected void InitializeState_Internal()
        {
            SenorGTP180RealTimePrinterStatus status = DeviceDriver.RealTimePrinterStatusTransmission();

            if (status == null) { throw new SenorGTP180DriverException("Нет связи с устройством"); }

            // Setup sequence sent after InitializePrinter. Left alignment and line spacing 30 are
            // the values PrintGraphic and PrintQRCode restore when they finish, and the barcode
            // and HRI settings are set only here, since PrintBarcode does not change them.
            DeviceDriver.InitializePrinter();
            DeviceDriver.CancelKanjiCharacterMode();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(30);
            DeviceDriver.SelectJustification(SenorGTP180Justification.LeftAligned);
            DeviceDriver.SelectCharacterCodeTable(SenorGTP180CharacterCodeTable.WCP1251);
            DeviceDriver.SelectInternationalCharacterSet(SenorGTP180CharacterSet.USA);
            DeviceDriver.SelectCharacterFont(SenorGTP180Font.A);
            DeviceDriver.SetBarcodePrintingLeftSpace(175);
            DeviceDriver.SetBarcodeHeight(0x4C);
            DeviceDriver.SetBarcodeWidth(SenorGTP180BarcodeHorizontalSize.Size2);
            DeviceDriver.SelectFontForHRICharacters(SenorGTP180Font.A);
            DeviceDriver.SetPrintingPositionForHRICharacters(SenorGTP180BarcodeHRIPrintingPosition.Below);
            // The beep is the last step, so it sounds only after every setup command was written.
            DeviceDriver.MakeBeep(1, 1);
        }

        /// <summary>
        /// Returns fixed metrics with maximum line length 576 for every font. NORMAL is 12 wide by
        /// 24 high, TOTAL and SHTRIH_2 double both to 24 by 48, BOLD and SHTRIH_4 double only the
        /// width to 24 by 24, and any other font falls back to the NORMAL metrics.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            ushort maxTextLengthInLine = 576;

            byte normalCharWidth = 12;
            byte normalCharHeight = 24;

            // The byte casts cannot overflow: 12*2 = 24 and 24*2 = 48.
            var doubleCharWidth = (byte) (normalCharWidth*2);
            var doubleCharHeight = (byte) (normalCharHeight*2);

            switch (font)
            {
                case PrinterFont.SHTRIH_1:
                case PrinterFont.NORMAL:
                    return new FontSettings(maxTextLengthInLine, normalCharWidth, normalCharHeight);
                case PrinterFont.SHTRIH_2:
                case PrinterFont.TOTAL:
                    return new FontSettings(maxTextLengthInLine, doubleCharWidth, doubleCharHeight);
                case PrinterFont.SHTRIH_4:
                case PrinterFont.BOLD:
                    return new FontSettings(maxTextLengthInLine, doubleCharWidth, normalCharHeight);
            }

            return new FontSettings(maxTextLengthInLine, normalCharWidth, normalCharHeight);
        }

        /// <summary>
        /// Each branch sets the print modes, buffers the text and prints it with a line feed. TOTAL
        /// sets the second and third boolean flags and BOLD only the third, and both reset every
        /// flag afterwards, so the next line prints in the plain mode that NORMAL and unknown fonts
        /// use.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.SHTRIH_1:
                case PrinterFont.NORMAL:
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();

                    break;
                case PrinterFont.SHTRIH_2:
                case PrinterFont.TOTAL:
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, true, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, false, false, false);

                    break;
                case PrinterFont.SHTRIH_4:
                case PrinterFont.BOLD:
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, false, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, false, false, false);

                    break;
                default:
                    DeviceDriver.SelectPrintModes(SenorGTP180Font.A, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();

                    break;
            }
        }

        /// <summary>
        /// Both feed methods hand the count to the driver unchanged, and the byte type keeps it
        /// within 0 to 255.
        /// </summary>
        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.PrintAndFeedNLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.PrintAndFeedNDotRows(rowsCount);
        }

        /// <summary>Отрезать чек</summary>
        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            // Any mode other than the two listed throws NotSupportedException.
            switch (cutMode)
            {
                case PrinterCutMode.FullCut: DeviceDriver.PerformPartialKnifeCut(); break;
                case PrinterCutMode.PartialCut: DeviceDriver.PerformPartialKnifeCut(); break;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>Отрезать чек (предварительно подается 110 точечных строк)</summary>
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // The feed is sent before the cut, so an unsupported mode throws only after the rows
            // were already fed; PerformKnifeCut is virtual, so an override's cut is the one used
            // here.
            DeviceDriver.PrintAndFeedNDotRows(110);
            PerformKnifeCut(cutMode);
        }

        /// <summary>
        /// Passed to IGraphic.Normalize in PrintGraphic; changing it changes the normalized source
        /// rows and so the bitmap width.
        /// </summary>
        public virtual int GetGraphicLineWidth()
        {
            return 64;
        }

        /// <summary>
        /// Prints the graphic centered, as horizontal strips of 24 dot rows in 24-dot
        /// double-density bit-image mode, with line spacing 0 so the strips join.
        /// </summary>
        public virtual void PrintGraphic(IGraphic graphic)
        {
            IGraphic normalizedGraphic = graphic.Normalize(GetGraphicLineWidth());
            byte[][] source = normalizedGraphic.ToArray();

            // Width in pixels is the longest normalized row in bytes times 8; FetchBitmapPixels
            // pads shorter rows with false.
            int bitmapWidth = source.Max(x => x.Length)*8;
            int bitmapHeight = source.Length;

            DeviceDriver.SelectJustification(SenorGTP180Justification.CenterAligned);

            // A strip is 3 bytes high with 8 rows per byte, so it covers 24 bitmap rows.
            int dotLinesInGroup = 3;
            int bitmapRowsInGroup = 8*dotLinesInGroup;

            // Ceiling division: a height of 50 rows gives 50/24 = 2 remainder 2, so 3 strips, the
            // last holding 2 real rows.
            var groupsCount = (bitmapHeight%bitmapRowsInGroup == 0) ? bitmapHeight/bitmapRowsInGroup : bitmapHeight/bitmapRowsInGroup + 1;
            var emptyBitmapRow = new bool[bitmapWidth];
            for (int i = 0; i < groupsCount; i++)
            {
                List<bool[]> currentRows = FetchBitmapPixels(source, bitmapWidth, bitmapHeight).Skip(i*bitmapRowsInGroup).Take(bitmapRowsInGroup).ToList();
                // A short last strip is padded with blank rows (22 in the 50-row case), so every
                // strip has exactly 24 rows.
                int skippedRowsCount = bitmapRowsInGroup - currentRows.Count;

                for (int j = 0; j < skippedRowsCount; j++)
                {
                    currentRows.Add(emptyBitmapRow);
                }

                // Splits the 24 rows into three bands of 8 by index/8: rows 0-7, 8-15 and 16-23.
                List<IGrouping<int, bool[]>> groupedCurrentRows = currentRows.Select((bits, index) => new {bits, index}).GroupBy(group => group.index/8, group => group.bits).ToList();
                var groupedCurrentRowsPixels = new List<byte>(bitmapWidth*dotLinesInGroup);

                // Column-major output: for each pixel column one byte per band, top band first,
                // giving bitmapWidth*3 bytes per strip.
                for (int pixelIndex = 0; pixelIndex < bitmapWidth; pixelIndex++)
                {
                    foreach (IGrouping<int, bool[]> groupedCurrentRow in groupedCurrentRows)
                    {
                        var bitIndex = 0;
                        byte newByte = 0;

                        foreach (bool[] pixels in groupedCurrentRow)
                        {
                            if (pixelIndex >= pixels.Length) { continue; }

                            if (pixels[pixelIndex])
                            {
                                // The band's first row becomes the most significant bit: a column
                                // lit only in the band's top row yields 0x80, and one lit only in
                                // its bottom row yields 0x01.
                                newByte |= (byte) (1 << (7 - bitIndex));
                            }

                            bitIndex++;
                        }

                        groupedCurrentRowsPixels.Add(newByte);
                    }
                }

                // Spacing 0 is set before each strip so the line feed adds no gap; the values set
                // after the loop bring back the setup defaults.
                DeviceDriver.SetLineSpacing(0);
                DeviceDriver.SelectBitImageMode(SenorGTP180BitImageMode.DoubleDensity24Dot, groupedCurrentRowsPixels.ToArray());

                DeviceDriver.PrintAndLineFeed();
            }

            DeviceDriver.SetLineSpacing(30);
            DeviceDriver.SelectJustification(SenorGTP180Justification.LeftAligned);
        }

        /// <summary>
        /// Expands each packed source row into bitmapWidth booleans, leaving the tail false for
        /// rows shorter than the widest. BitArray puts a byte's least significant bit first, so
        /// byte 0x01 at position j lights pixel j*8 and 0x80 lights pixel j*8+7.
        /// </summary>
        private static bool[][] FetchBitmapPixels(byte[][] sourceData, int bitmapWidth, int bitmapHeight)
        {
            var result = new bool[bitmapHeight][];

            for (int i = 0; i < bitmapHeight; i++)
            {
                byte[] bitline = sourceData[i];
                var row = new bool[bitmapWidth];

                for (int j = 0; j < bitline.Length; j++)
                {
                    new BitArray(new[] {bitline[j]}).CopyTo(row, j*8);
                }

                result[i] = row;
            }

            return result;
        }

        /// <summary>
        /// Advertises only QR scales whose Value is at most 8, together with every ECC level.
        /// </summary>
        public Compabilities GetCompabilities()
        {
            return new Compabilities
            {
                QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values.Where(x => x.Value <= 8)),
                QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values)
            };
        }

        public void PrintBarcode(byte[] barcode)
        {
            // The barcode bytes are read as one unsigned 64-bit number and written with leading
            // zeros to at least 12 digits for the EAN-13 command; for the value 42 the text is
            // 000000000042.
            DeviceDriver.PrintBarcodeV1(barcode.ToUInt64().ToString("000000000000"), SenorGTP180BarcodeV1Type.JAN13_EAN13);
        }

        /// <summary>
        /// Scale and ECC level are mapped by their Code to the device enums and the symbol version
        /// is left on Auto; the code is centered, then alignment returns to left and 10 dot rows
        /// are fed.
        /// </summary>
        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            var convertedEccLevel = EnumHelper.Parse<SenorGTP180QRCodeECCLevel>(eccLevel.Code);
            var convertedScale = EnumHelper.Parse<SenorGTP180QRCodeModuleSize>(scale.Code);

            DeviceDriver.SelectJustification(SenorGTP180Justification.CenterAligned);
            DeviceDriver.PrintQRCode(SenorGTP180QRCodeSymbolVersion.Auto, convertedEccLevel, convertedScale, data);
            DeviceDriver.SelectJustification(SenorGTP180Justification.LeftAligned);
            DeviceDriver.PrintAndFeedNDotRows(10);
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
