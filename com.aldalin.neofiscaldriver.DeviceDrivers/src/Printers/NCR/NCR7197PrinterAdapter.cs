/*
 * Adapts a generic printer interface onto an NCR 7197 device driver. The constructor creates the
 * driver, selects the Cyrillic code page, builds a status cache whose value comes from a real-time
 * full-status query, and then sends a setup sequence. Every status property reads from that cached
 * full status. When the query throws, the loader returns null, every sub-status reads as null,
 * IsOnline becomes false and ErrorCondition true. Text printing sets a character size, buffers and
 * prints, and text methods that enlarge characters restore normal size afterwards. Graphics are
 * turned into 24-dot column bands and sent as centered bit images.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    using System;
    using System.Collections;
    using System.Linq;
    using com.aldalin.brasalor.Commons.DataCache;
    using neofiscaldriver.DeviceDrivers.Exceptions;
    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Logging;
    using neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;
    using neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses;
    using neofiscaldriver.DeviceDrivers.Drivers.Storage;

    public class NCR7197PrinterAdapter : IPrinterAdapter, IDisposable
    {
        protected NCR7197DeviceDriver DeviceDriver { get; set; }

        /// <summary>
        /// Read through Value by every status property below; how often the loader runs again is
        /// decided by DataCache and the 500 passed to it.
        /// </summary>
        protected DataCache<NCR7197RealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        protected NCR7197RealTimeFullStatus CurrentPrinterFullStatus { get { return CurrentPrinterFullStatusCache.Value; } }

        /// <summary>
        /// Each sub-status is null whenever the full status is null, so every boolean property
        /// below checks for null and reports false in that case.
        /// </summary>
        protected NCR7197RealTimePrinterStatus CurrentPrinterStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null; } }

        protected NCR7197RealTimeRS232CBusyStatus CurrentRS232CBusyStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.RS232CBusyStatus : null; } }

        protected NCR7197RealTimeErrorStatus CurrentErrorStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null; } }

        protected NCR7197RealTimePaperStatus CurrentPaperStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null; } }

        /// <summary>
        /// IsPrinting is always false, so readiness reduces to no error condition and not busy at
        /// RS232C.
        /// </summary>
        public bool IsReady { get { return !ErrorCondition && !IsPrinting && !BusyAtRS232C; } }

        public bool ErrorCondition
        {
            get
            {
                // A failed status read makes IsOnline false, so missing status counts as an error
                // condition rather than as ready.
                return !IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut || UnrecoverableError || TemperatureOrVoltageInvalidRange;
            }
        }

        public bool IsPrinting { get { return false; } }

        public bool BusyAtRS232C { get { return CurrentPrinterStatus != null && CurrentPrinterStatus.BusyAtRS232C; } }

        /// <summary>
        /// Online only when all four sub-statuses were obtained, i.e. the last full-status read
        /// succeeded.
        /// </summary>
        public bool IsOnline { get { return CurrentPrinterStatus != null && CurrentRS232CBusyStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null; } }

        public bool PaperFixated { get { return !CoverOpen; } }

        public bool KnifeError { get { return CurrentErrorStatus != null && CurrentErrorStatus.KnifeJammed; } }

        public bool Jammed { get { return CurrentErrorStatus != null && CurrentErrorStatus.KnifeJammed; } }

        public bool PaperOut { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut; } }

        public bool UnrecoverableError { get { return CurrentErrorStatus != null && CurrentErrorStatus.UnrecoverableError; } }

        public bool TemperatureOrVoltageInvalidRange { get { return CurrentErrorStatus != null && CurrentErrorStatus.TemperatureOrVoltageInvalidRange; } }

        public bool CoverOpen { get { return CurrentRS232CBusyStatus != null && CurrentRS232CBusyStatus.CoverOpen; } }

        /// <summary>
        /// Open is derived from the drawers not being closed; with no status this reports false.
        /// </summary>
        public bool CashDrawerOpen { get { return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawersClosed; } }

        public bool PaperNearEnd { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow; } }

        public NCR7197PrinterAdapter(NCR7197ProtocolImplementation protocolImplementation)
        {
            DeviceDriver = new NCR7197DeviceDriver(protocolImplementation);
            DeviceDriver.SetCodePage(NCR7197CodePage.Cyrillic);

            // The loader is passed as a delegate and never throws to the cache, since failures
            // become null.
            CurrentPrinterFullStatusCache = new DataCache<NCR7197RealTimeFullStatus>(500, InitializePrinterFullStatusCache);

            // Runs only after DeviceDriver is assigned, since the setup sequence is sent through
            // it.
            InitializeState_Internal();
        }

        protected NCR7197RealTimeFullStatus InitializePrinterFullStatusCache()
        {
            try
            {
                // Any exception from the query is logged and swallowed, and null flows into the
                // status properties as "no status".
                return DeviceDriver.RealTimeFullStatusTransmission();
            }
            catch (Exception ex)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(ex);
                return null;
            }
        }

        protected void InitializeState_Internal()
        {
            // The layout settings are sent only after InitializePrinter and ClearPrinter, and the
            // tone is generated last, once all settings are sent.
            DeviceDriver.InitializePrinter();
            DeviceDriver.ClearPrinter();
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(48);
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
            // Uses the same Cyrillic value that the constructor passed to SetCodePage.
            DeviceDriver.SelectInternationalCharacterSet(NCR7197CodePage.Cyrillic);
            DeviceDriver.SelectPitch(NCR7197Pitch.Standard);

            DeviceDriver.GenerateTone();
        }

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            ushort maxNumberOfCharactersPerLine;
            byte characterWidth, characterHeight;

            // The same 572, 13 and 24 apply to every font. Doubling gives 26 wide and 48 high,
            // both within a byte. For example, TOTAL returns 26x48 and BOLD returns 26x24.
            maxNumberOfCharactersPerLine = 572;
            characterWidth = 13;
            characterHeight = 24;

            byte doubleCharacterWidth = (byte)(characterWidth * 2);
            byte doubleCharacterHeight = (byte)(characterHeight * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(maxNumberOfCharactersPerLine, characterWidth, characterHeight);
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(maxNumberOfCharactersPerLine, doubleCharacterWidth, doubleCharacterHeight);
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(maxNumberOfCharactersPerLine, doubleCharacterWidth, characterHeight);
                default:
                    return new FontSettings(maxNumberOfCharactersPerLine, characterWidth, characterHeight);
            }
        }

        public void PrintFontString(PrinterFont font, string text)
        {
            // Every branch buffers the text and then prints it. TOTAL and BOLD switch back to
            // normal size after printing, so the next call starts from single-size characters.
            // NORMAL and unknown fonts select single width explicitly before printing.
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectSingleWideCharacters();
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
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

        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.FeedNDotRows(rowsCount);
        }

        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            // Both modes pass 0 as the second argument; any other cut mode throws
            // NotSupportedException.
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
            // Same mapping as PerformKnifeCut but with the feed-and-cut variants of each mode.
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

        public virtual int GetGraphicLineWidth()
        {
            // Virtual so a subclass can change the value passed to Normalize in PrintGraphic.
            return 70;
        }

        public virtual void PrintGraphic(IGraphic graphic)
        {
            // Each byte of a row expands to 8 bools at offset j*8, so a row of n bytes becomes n*8
            // dots. The bit order within a byte comes from ToBitArray.
            byte[][] normalizedRows = graphic.Normalize(GetGraphicLineWidth()).ToArray();
            bool[][] boolRows = new bool[normalizedRows.Length][];
            for (int i = 0; i < normalizedRows.Length; i++)
            {
                byte[] normalizedRow = normalizedRows[i];
                bool[] boolRow = new bool[normalizedRow.Length * 8];
                for (int j = 0; j < normalizedRow.Length; j++)
                {
                    byte b = normalizedRow[j];
                    BitArray bitArray = b.ToBitArray();
                    bitArray.CopyTo(boolRow, j * 8);
                }
                boolRows[i] = boolRow;
            }
            // An empty graphic makes Max throw InvalidOperationException, because LINQ Max has no
            // value for an empty sequence.
            int columnsNr = boolRows.Max(x => x.Length);
            int rowsNr = boolRows.Length;
            bool[][] columns = new bool[columnsNr][];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = new bool[rowsNr];
            }
            // Transposes rows into columns, padding rows shorter than the widest with false, so
            // every column has exactly rowsNr dots.
            for (int i = 0; i < boolRows.Length; i++)
            {
                bool[] currentRow = boolRows[i];
                for (int j = 0; j < columnsNr; j++)
                {
                    if (j < currentRow.Length)
                    {
                        columns[j][i] = currentRow[j];
                    }
                    else
                    {
                        columns[j][i] = false;
                    }
                }
            }

            // Rounds rowsNr/24 up. For example, 50 rows give 2 full bands plus 1 partial band, 3
            // in all, and the last 22 dots of the third band are padded with false.
            int separationRowsCount = rowsNr % 24 == 0 ? rowsNr / 24 : (rowsNr / 24) + 1;
            DeviceDriver.SelectJustification(NCR7197Justification.CenterAligned);
            for (int i = 0; i < separationRowsCount; i++)
            {
                int index = i * 24;
                // Each column contributes 3 bytes (24 dots) to a band, so column k fills bytes 3k
                // to 3k+2, with j advancing across all columns.
                byte[] buffer = new byte[columns.Length * 3];
                for (int j = 0, k = 0; k < columns.Length; k++)
                {
                    bool[] currentColumn = columns[k];
                    BitArray bitArray = new BitArray(8);
                    for (int l = 0; l < 24; l++)
                    {
                        // Dot l of each group of 8 goes to BitArray index 7 - l%8. Every index is
                        // rewritten within each group, so reusing one BitArray across groups and
                        // columns leaves no stale bits.
                        bitArray[(8 - (l % 8)) - 1] = l + index < currentColumn.Length ? currentColumn[l + index] : false;
                        if ((l + 1) % 8 == 0)
                        {
                            buffer[j++] = bitArray.ToByte();
                        }
                    }
                }
                // Each band is sent as a 24-dot double-density image and printed before the next
                // band is built.
                DeviceDriver.SelectBitImageMode(NCR7197BitImageMode.DoubleDensity24Dot, buffer);
                DeviceDriver.Print();
            }
            // Restores the left justification set during initialization, so later text is not
            // centered.
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
        }

        public Compabilities GetCompabilities()
        {
            // Returns a default-constructed Compabilities with nothing set here.
            return new Compabilities();
        }

        public void Dispose()
        {
        }
    }
}
