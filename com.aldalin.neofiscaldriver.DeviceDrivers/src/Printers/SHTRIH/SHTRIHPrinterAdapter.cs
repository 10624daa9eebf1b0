/*
 * Adapts the SHTRIH device driver to the generic printer interface. Fonts are mapped to device
 * font numbers, graphics are split to fit the device's graphic memory, and status properties are
 * derived from a cached short-state reply. On construction it probes the device for the lowest and
 * highest usable graphic line index, muting error beeps during the probe if they were on. Each
 * status property reads ShortStatusCache, which fills itself through InitializeShortStatusCache
 * and holds null when the request fails, so a failed request reads as offline. Subclasses supply
 * the beep setting, default font metrics and the feed before a cut.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Collections;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH
{
    public abstract class SHTRIHPrinterAdapter : IPrinterAdapter, IDisposable
    {
        /// <summary>
        /// Set once by Initialize_Internal. PrintGraphic loads rows into indices starting at
        /// GraphicMinIndex.
        /// </summary>
        protected short GraphicMinIndex { get; set; }
        protected short GraphicMaxIndex { get; set; }

        public abstract bool DisableBeepOnError { get; set; }

        protected SHTRIHDeviceDriver DeviceDriver { get; set; }
        protected DataCache<SHTRIHShortState> ShortStatusCache { get; set; }

        /// <summary>
        /// This is null when the last short-state request failed, and every property below guards
        /// against that.
        /// </summary>
        protected SHTRIHShortState CurrentStatus { get { return ShortStatusCache.Value; } }
        protected SHTRIHFRStateFlags CurrentStateFlags { get { return CurrentStatus == null ? null : CurrentStatus.FRStateFlags; } }
        protected string CurrentSubMode { get { return CurrentStatus == null ? null : CurrentStatus.FRSubMode; } }

        public bool IsReady { get { return !ErrorCondition && !IsPrinting; } }
        /// <summary>
        /// With no status, IsOnline and PaperFixated are false, so ErrorCondition is true and
        /// IsReady is false. KnifeError, Jammed and UnrecoverableError always return false, so only
        /// the online, lever and paper terms can set it.
        /// </summary>
        public bool ErrorCondition { get { return !IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut || UnrecoverableError; } }

        /// <summary>
        /// This compares against the exact sub-mode text ParseFRSubMode returns for code 5. Editing
        /// that text in the helper changes this result.
        /// </summary>
        public bool IsPrinting { get { return CurrentSubMode != null && (CurrentSubMode.Equals("Фаза печати операции")); } }
        public bool IsOnline { get { return CurrentStatus != null; } }
        public bool PaperFixated { get { return CurrentStateFlags != null && CurrentStateFlags.LeverThermalCheckTape; } }
        public bool KnifeError { get { return false; } }
        public bool Jammed { get { return false; } }
        /// <summary>
        /// The flag is inverted, so a cleared OpticalSensorCheckRoll reports paper out.
        /// </summary>
        public bool PaperOut { get { return CurrentStateFlags != null && !CurrentStateFlags.OpticalSensorCheckRoll; } }
        public bool UnrecoverableError { get { return false; } }

        public bool CoverOpen { get { return CurrentStateFlags != null && CurrentStateFlags.CaseCover; } }
        public bool CashDrawerOpen { get { return CurrentStateFlags != null && CurrentStateFlags.MoneyBox; } }
        public bool PaperNearEnd { get { return CurrentStateFlags != null && !CurrentStateFlags.CheckTapeRoll; } }

        protected SHTRIHPrinterAdapter(SHTRIHDeviceDriver deviceDriver)
        {
            DeviceDriver = deviceDriver;
            // The cache is built before Initialize_Internal runs. The value 500 and the refresh
            // delegate are passed to DataCache, which calls InitializeShortStatusCache to obtain a
            // state.
            ShortStatusCache = new DataCache<SHTRIHShortState>(500, InitializeShortStatusCache);
            // Initialize_Internal reads and writes the abstract DisableBeepOnError. A subclass
            // override therefore runs before that subclass's own constructor body has run.
            Initialize_Internal();
        }

        protected void Initialize_Internal()
        {
            // В некоторых моделях ККМ сразу после запуска при любом запросе Коды ошибок
            // сигнализируются звуковому сигналу, для того, чтобы избежать этого временно
            // запрещается звуковая сигнализация.
            var restoreOldSettings = false;
            // Beeps are muted and later restored only when they were on. If they were already off,
            // the setting is left untouched.
            if (!DisableBeepOnError)
            {
                DisableBeepOnError = true;
                restoreOldSettings = true;
            }

            // Order matters here, because CalculateGraphicMaxIndex starts its search from
            // GraphicMinIndex, so the minimum must be set first. Both calls send graphic loads to
            // the device and can throw.
            GraphicMinIndex = CalculateGraphicMinIndex();
            GraphicMaxIndex = CalculateGraphicMaxIndex();

            if (restoreOldSettings)
            {
                // Восстановление старых настроек.
                DisableBeepOnError = false;
            }
        }

        protected SHTRIHShortState InitializeShortStatusCache()
        {
            try
            {
                // Only SHTRIHDriverException is caught and turned into null. Other exceptions
                // reach whoever reads the cache.
                return DeviceDriver.PerformShortStateRequest();
            }
            catch (SHTRIHDriverException dex)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(dex);
                return null;
            }
        }

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            // NORMAL and SHTRIH_1 use font 1, TOTAL and SHTRIH_2 use font 2, and BOLD and SHTRIH_4
            // use font 4. SHTRIH_3 and SHTRIH_5 to SHTRIH_7 use their own number, and unlisted
            // values fall back to font 1.
            switch (font)
            {
                case PrinterFont.NORMAL:
                    return ReadFontSettings_Internal(1);

                case PrinterFont.TOTAL:
                    return ReadFontSettings_Internal(2);

                case PrinterFont.BOLD:
                    return ReadFontSettings_Internal(4);

                case PrinterFont.SHTRIH_1:
                    return ReadFontSettings_Internal(1);

                case PrinterFont.SHTRIH_2:
                    return ReadFontSettings_Internal(2);

                case PrinterFont.SHTRIH_3:
                    return ReadFontSettings_Internal(3);

                case PrinterFont.SHTRIH_4:
                    return ReadFontSettings_Internal(4);

                case PrinterFont.SHTRIH_5:
                    return ReadFontSettings_Internal(5);

                case PrinterFont.SHTRIH_6:
                    return ReadFontSettings_Internal(6);

                case PrinterFont.SHTRIH_7:
                    return ReadFontSettings_Internal(7);

                default:
                    return ReadFontSettings_Internal(1);
            }
        }

        public void PrintFontString(PrinterFont font, string text)
        {
            // This matches the font numbers in ReadFontSettings, except that BOLD uses the
            // driver's bold print call instead of font 4.
            switch (font)
            {
                case PrinterFont.NORMAL:
                    DeviceDriver.PrintString(text);
                    break;

                case PrinterFont.TOTAL:
                    DeviceDriver.PrintStringWithSpecialFont(2, text);
                    break;

                case PrinterFont.BOLD:
                    DeviceDriver.PrintBoldString(text);
                    break;

                case PrinterFont.SHTRIH_1:
                    DeviceDriver.PrintStringWithSpecialFont(1, text);
                    break;

                case PrinterFont.SHTRIH_2:
                    DeviceDriver.PrintStringWithSpecialFont(2, text);
                    break;

                case PrinterFont.SHTRIH_3:
                    DeviceDriver.PrintStringWithSpecialFont(3, text);
                    break;

                case PrinterFont.SHTRIH_4:
                    DeviceDriver.PrintStringWithSpecialFont(4, text);
                    break;

                case PrinterFont.SHTRIH_5:
                    DeviceDriver.PrintStringWithSpecialFont(5, text);
                    break;

                case PrinterFont.SHTRIH_6:
                    DeviceDriver.PrintStringWithSpecialFont(6, text);
                    break;

                case PrinterFont.SHTRIH_7:
                    DeviceDriver.PrintStringWithSpecialFont(7, text);
                    break;

                default:
                    DeviceDriver.PrintString(text);
                    break;
            }
        }

        protected abstract IFontSettings ReadFontSettings_Default(byte fontNumber);

        /// <summary>
        /// Once set to true it is never cleared here, so after the first 0x37 reply every later
        /// call uses the subclass defaults.
        /// </summary>
        protected bool ReadFontSettingsNotSupported { get; set; }

        public IFontSettings ReadFontSettings_Internal(byte fontNumber)
        {
            if (ReadFontSettingsNotSupported)
            {
                return ReadFontSettings_Default(fontNumber);
            }

            try
            {
                var result = DeviceDriver.ReadFontSettings(fontNumber);
                // Only the width and character sizes go into FontSettings, and TotalFontsCount is
                // dropped.
                return new FontSettings(result.PrintableAreaWidth, result.CharacterWidth, result.CharacterHeight);
            }
            catch (SHTRIHDriverException dex)
            {
                // Error code 0x37 switches this call and all later calls to subclass defaults. Any
                // other driver error is rethrown, keeping its stack trace.
                if (dex.ErrorCode == 0x37)
                {
                    ReadFontSettingsNotSupported = true;
                    return ReadFontSettings_Default(fontNumber);
                }
                throw;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.FeedNPrintLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            // Builds rowsCount blank rows of GetGraphicLineWidth zero bytes each, all sharing one
            // array, and prints them as a graphic. For example, rowsCount 3 gives three 40-byte
            // zero rows.
            var graphicWidth = GetGraphicLineWidth();
            var emptyLine = new byte[graphicWidth];

            var lines = Enumerable.Range(0, rowsCount).Select(x => emptyLine);

            var graphic = new Graphic(lines);
            PrintGraphic(graphic);
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.PerformKnifeCut(SHTRIHCutType.FullCut);
                    break;

                case PrinterCutMode.PartialCut:
                    DeviceDriver.PerformKnifeCut(SHTRIHCutType.PartialCut);
                    break;

                default:
                    // Any cut mode other than full or partial throws NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        protected abstract void MakeFeedBeforeCut();

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // The subclass hook feeds first, then the cut follows the same mode rules as
            // PerformKnifeCut.
            MakeFeedBeforeCut();
            PerformKnifeCut(cutMode);
        }

        public int GetGraphicLineWidth()
        {
            // Fixed at 40 bytes per graphic row. PrintGraphic and FeedNDotRows size their rows
            // with this value.
            return 40;
        }

        public void PrintGraphic(IGraphic graphic)
        {
            // Rows are normalized to 40 bytes. They are then split with a chunk size of
            // GraphicMaxIndex minus GraphicMinIndex, so each chunk's rows fit between the two
            // indices.
            var normalizedImageLines = graphic.Normalize(GetGraphicLineWidth());

            // Разбиение ВСЕГО рисунка по кусочкам, каждый из которых может быть загружен в ККМ.
            var graphicsToLoad = normalizedImageLines.Split(GraphicMaxIndex - GraphicMinIndex);

            foreach (var graphicToLoad in graphicsToLoad)
            {
                // Загружаем рисунок в ККМ.
                var current = GraphicMinIndex;
                foreach (var bytearray in graphicToLoad)
                {
                    // Every chunk reuses the same index range starting at GraphicMinIndex,
                    // overwriting the previous chunk. After the loop, current is one past the last
                    // loaded index. For example, with minimum 1 and a three-row chunk, rows go to
                    // 1, 2 and 3, and indices 1 to 3 are printed.
                    DeviceDriver.LoadGraphicExtended(current++, bytearray);
                }

                // Печатаем загруженный рисунок.
                DeviceDriver.PrintGraphicExtended(GraphicMinIndex, (short)(current - 1));
            }
        }

        /// <summary>
        /// Tries index 0, then index 1, by loading an empty row into each. If both are rejected
        /// with 0x33, a DriverException is raised.
        /// </summary>
        protected short CalculateGraphicMinIndex()
        {
            // выясняем минимально допустимый индекс графической области
            if (IsAllowedGraphicIndex(0))
            {
                return 0;
            }
            if (IsAllowedGraphicIndex(1))
            {
                return 1;
            }
            throw new DriverException("Не удалось определить минимальный индекс графической области");
        }

        protected short CalculateGraphicMaxIndex()
        {
            // выясняем максимально допустимый индекс графической области бинарным поиском

            short minValue = GraphicMinIndex;
            // 1200 is the upper bound of the search, and a device that accepts 1200 returns it on
            // the first probe.
            short maxValue = 1200;

            short current = maxValue;
            // minValue always holds an accepted index or the starting minimum, and maxValue holds
            // a rejected index or the bound. The loop ends when the midpoint equals minValue,
            // meaning the two are adjacent. For example, with minimum 0 and a device accepting up
            // to 199, the probes are 1200, 600, 300, 150, 225, 187, 206, 196, 201, 198, 199 and
            // 200, and the method returns 199.
            while (minValue != current)
            {
                if (IsAllowedGraphicIndex(current))
                {
                    minValue = current;
                }
                else
                {
                    maxValue = current;
                }
                current = (short)((maxValue + minValue) / 2);
            }
            return current;
        }

        protected bool IsAllowedGraphicIndex(short index)
        {
            try
            {
                var zerobytes = new byte[] { };
                // Each probe writes an empty row to that index on the device. If the load is
                // accepted, the index counts as usable.
                DeviceDriver.LoadGraphicExtended(index, zerobytes);
                return true;
            }
            catch (SHTRIHDriverException dex)
            {
                // Error 0x33 marks the index as not allowed. Any other driver error propagates.
                if (dex.ErrorCode == 0x33)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary> Возвращает возможности адаптера. </summary>
        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        public void ContinuePrinting()
        {
            DeviceDriver.ContinuePrinting();
        }

        public void PrintBarcode(byte[] barcode)
        {
            DeviceDriver.PrintBarcode(barcode);
        }

        public void PrintLine(short repeatCount, byte[] graphicInfo)
        {
            DeviceDriver.PrintLine(repeatCount, graphicInfo);
        }

        /// <summary>
        /// This method is empty, and the adapter does not dispose the DeviceDriver it was given.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
