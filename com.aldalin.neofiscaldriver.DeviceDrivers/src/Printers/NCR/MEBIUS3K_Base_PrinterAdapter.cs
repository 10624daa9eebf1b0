/*
 * Drives a receipt printer through MEBIUS3KDeviceDriver with an NCR-style command set. The
 * constructor selects the Cyrillic code page, builds a status cache whose loader polls the full
 * real-time status, and then runs the virtual initialization sequence. All readiness and fault
 * properties read that cached status, so a failed poll (a null status) makes the printer report
 * offline and not ready. The printing methods set a mode such as character size or justification,
 * send the data, and mostly switch back to the default mode so later calls find it again.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using com.aldalin.brasalor.Commons.DataCache;
    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Logging;
    using neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;
    using neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses;
    using neofiscaldriver.DeviceDrivers.Drivers.Storage;

    /// <summary>
    /// Общий адаптер принтеров МЕБИУС-3К (NCR-совместимая система команд); версии прошивок уточняют его в наследниках
    /// </summary>
    public class MEBIUS3K_Base_PrinterAdapter : IPrinterAdapter, IDisposable
    {
        protected MEBIUS3KDeviceDriver DeviceDriver { get; set; }

        protected DataCache<NCR7197RealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        /// <summary>
        /// Reading Value goes through DataCache with InitializePrinterFullStatusCache as its
        /// loader. The part properties below read it again and return null when the status itself
        /// is null.
        /// </summary>
        protected NCR7197RealTimeFullStatus CurrentPrinterFullStatus { get { return CurrentPrinterFullStatusCache.Value; } }

        protected NCR7197RealTimePrinterStatus CurrentPrinterStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null; } }

        protected NCR7197RealTimeRS232CBusyStatus CurrentRS232CBusyStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.RS232CBusyStatus : null; } }

        protected NCR7197RealTimeErrorStatus CurrentErrorStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null; } }

        protected NCR7197RealTimePaperStatus CurrentPaperStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null; } }

        /// <summary>
        /// With a null status, IsOnline is false, which makes ErrorCondition true, so IsReady is
        /// false even though BusyAtRS232C also reports false.
        /// </summary>
        public bool IsReady { get { return !ErrorCondition && !IsPrinting && !BusyAtRS232C; } }

        public bool ErrorCondition
        {
            get
            {
                return !IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut || UnrecoverableError || TemperatureOrVoltageInvalidRange;
            }
        }

        public bool IsPrinting { get { return false; } }

        public bool BusyAtRS232C { get { return CurrentPrinterStatus != null && CurrentPrinterStatus.BusyAtRS232C; } }

        /// <summary>
        /// Online only when the status and all four of its parts are present, so a failed status
        /// poll counts as offline and raises ErrorCondition.
        /// </summary>
        public bool IsOnline { get { return CurrentPrinterStatus != null && CurrentRS232CBusyStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; } }

        public bool PaperFixated { get { return !CoverOpen; } }

        public bool KnifeError { get { return CurrentErrorStatus != null && CurrentErrorStatus.KnifeJammed; } }

        public bool Jammed { get { return CurrentErrorStatus != null && CurrentErrorStatus.KnifeJammed; } }

        public bool PaperOut { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut; } }

        public bool UnrecoverableError { get { return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableError; } }

        public bool TemperatureOrVoltageInvalidRange { get { return CurrentErrorStatus != null && CurrentErrorStatus.TemperatureOrVoltageInvalidRange; } }

        public bool CoverOpen { get { return CurrentRS232CBusyStatus != null && CurrentRS232CBusyStatus.CoverOpen; } }

        public bool CashDrawerOpen { get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawersClosed; } }

        public bool PaperNearEnd { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; } }

        public MEBIUS3K_Base_PrinterAdapter(MEBIUS3KDeviceDriver deviceDriver)
        {
            DeviceDriver = deviceDriver;
            DeviceDriver.SetCodePage(NCR7197CodePage.Cyrillic);

            CurrentPrinterFullStatusCache = new DataCache<NCR7197RealTimeFullStatus>(500, InitializePrinterFullStatusCache);

            // Called from the constructor, so an override in a derived adapter runs before that
            // derived class's own constructor body and must not depend on fields that body sets.
            InitializeState_Internal();
        }

        /// <summary>
        /// Loader for the status cache. It returns the device's full real-time status, or logs the
        /// exception and returns null so callers see the printer as offline instead of getting an
        /// exception.
        /// </summary>
        protected NCR7197RealTimeFullStatus InitializePrinterFullStatusCache()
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

        protected virtual void InitializeState_Internal()
        {
            // Reset and clear run before the layout settings. Those settings fix the defaults the
            // print methods return to: left alignment, the Cyrillic set, line spacing 48, barcode
            // width Size2 and barcode height 75.
            DeviceDriver.InitializePrinter();
            DeviceDriver.ClearPrinter();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(48);
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
            DeviceDriver.SelectInternationalCharacterSet(NCR7197CodePage.Cyrillic);
            DeviceDriver.SetBarcodeWidth(NCR7197BarcodeHorizontalSize.Size2);
            DeviceDriver.SetBarcodeHeight(75);
        }

        /// <summary>
        /// Reports geometry for the fonts that PrintFontString prints. The area is 572 wide with
        /// 13x24 cells. TOTAL and SHTRIH_2 double both sizes (26x48), BOLD and SHTRIH_4 double only
        /// the width (26x24), and every other font stays 13x24. With these numbers, 572 / 26 leaves
        /// room for 22 enlarged cells, against 44 normal ones.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            ushort printableAreaWidth = 572;
            byte characterWidth = 13;
            byte characterHeight = 24;

            byte doubleCharacterWidth = (byte)(characterWidth * 2);
            byte doubleCharacterHeight = (byte)(characterHeight * 2);

            switch (font)
            {
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(printableAreaWidth, doubleCharacterWidth, doubleCharacterHeight);
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(printableAreaWidth, doubleCharacterWidth, characterHeight);
                default:
                    return new FontSettings(printableAreaWidth, characterWidth, characterHeight);
            }
        }

        public virtual void PrintFontString(PrinterFont font, string text)
        {
            // Each branch sets the size, buffers the text and prints it. The enlarged branches
            // then set the size back, so the next string is not enlarged. The default branch
            // selects single width before printing.
            switch (font)
            {
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectCharacterSize(NCR7197CharWidth.TwoTimes, NCR7197CharHeight.TwoTimes);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectCharacterSize(NCR7197CharWidth.Normal, NCR7197CharHeight.Normal);
                    break;
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectDoubleWideCharacters();
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectSingleWideCharacters();
                    break;
                default:
                    DeviceDriver.SelectSingleWideCharacters();
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.FeedNPrintLines(linesCount);
        }

        public virtual void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.FeedNDotRows(rowsCount);
        }

        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            // Maps the generic mode to the NCR full or partial cut with argument 0; any other mode
            // throws NotSupportedException.
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(NCR7197CutMode.FullCut, 0);
                    return;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(NCR7197CutMode.PartialCut, 0);
                    return;
                default: throw new NotSupportedException();
            }
        }

        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // Same mapping as PerformKnifeCut, but with the FeedAndFullCut and FeedAndPartialCut
            // variants; unsupported modes also throw.
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(NCR7197CutMode.FeedAndFullCut, 0);
                    return;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(NCR7197CutMode.FeedAndPartialCut, 0);
                    return;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// PrintGraphic passes this width to IGraphic.Normalize, so an override changes the size of
        /// every band it builds.
        /// </summary>
        public virtual int GetGraphicLineWidth()
        {
            return 70;
        }

        /// <summary>
        /// Печатает изображение полосами по 24 точечные строки (3 байта на столбец)
        /// </summary>
        public virtual void PrintGraphic(IGraphic graphic)
        {
            // Each normalized row is a byte array in which every byte holds 8 horizontal dots, so
            // a longest row of 70 bytes gives 560 columns.
            byte[][] rows = graphic.Normalize(GetGraphicLineWidth()).ToArray();
            // An empty image gives 0 columns and no band, so only the two justification commands
            // are sent.
            int columnsCount = rows.Length > 0 ? rows.Max(x => x.Length) * 8 : 0;

            DeviceDriver.SelectJustification(NCR7197Justification.CenterAligned);
            // Each pass builds one band of 24 dot rows. With 50 rows the bands start at 0, 24 and
            // 48, and the last band takes its dots only from rows 48 and 49, with the rest left
            // blank.
            for (int index = 0; index < rows.Length; index += 24)
            {
                // Three bytes per column, each covering 8 rows, so a 560-column band is 1680
                // bytes.
                var graphicLine = new List<byte>(columnsCount * 3);
                for (int column = 0; column < columnsCount; column++)
                {
                    for (int part = 0; part < 3; part++)
                    {
                        var bitArray = new BitArray(8);
                        for (int l = 0; l < 8; l++)
                        {
                            int row = index + part * 8 + l;
                            // Dot l of the 8-row group goes to bit position 7 - l. Rows past the
                            // end of the image, or too short to reach this column, leave the dot
                            // blank, which keeps every band the same width.
                            bitArray[7 - l] = row < rows.Length && column / 8 < rows[row].Length && rows[row][column / 8].ToBitArray()[column % 8];
                        }
                        graphicLine.Add(bitArray.ToByte());
                    }
                }
                PrintGraphicLine(graphicLine);
            }
            // Restores the left alignment that InitializeState_Internal set.
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
        }

        protected virtual void PrintGraphicLine(List<byte> graphicLine)
        {
            // Sends one band as a 24-dot double-density bit image and prints it; derived adapters
            // can override this step alone.
            DeviceDriver.SelectBitImageMode(NCR7197BitImageMode.DoubleDensity24Dot, graphicLine.ToArray());
            DeviceDriver.Print();
        }

        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.SelectJustification(NCR7197Justification.CenterAligned);
            // The barcode bytes are turned into a number by ToUInt64 and written with at least 12
            // digits, padded with leading zeros. For example, 4600000000 becomes 004600000000
            // before it is sent as EAN-13.
            DeviceDriver.PrintBarcodeV1(barcode.ToUInt64().ToString("000000000000"), NCR7197BarcodeV1Type.JAN13_EAN13);
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        public void Dispose()
        {
        }
    }
}
