/*
 * Drives a PRIM-88 device in its printer mode through PRIM88DeviceDriver. The constructor creates
 * a status cache over the printing-device status query. It then switches the device into printer
 * mode if it is not already there and applies default layout settings. Dispose switches printer
 * mode off again, pairing with the constructor. All readiness and fault properties derive from the
 * cached status, and a failed status query makes the device look offline and not ready.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.DataCache;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class PRIM88PrinterAdapter : IPrinterAdapter, IDisposable
    {
        protected PRIM88DeviceDriver DeviceDriver { get; set; }

        protected DataCache<PrintingDeviceStatus> PrintingDeviceStatusCache { get; set; }

        protected PrintingDeviceStatus CurrentPrintingDeviceStatus { get { return this.PrintingDeviceStatusCache.Value; } }

        /// <summary>
        /// The property names follow the NCR adapter, but this one returns the peripheral-device
        /// part. CurrentRS232CBusyStatus below returns the printer-status part, which holds the
        /// cover flag.
        /// </summary>
        protected PeripheralDeviceStatus CurrentPrinterStatus { get { return this.CurrentPrintingDeviceStatus != null ? this.CurrentPrintingDeviceStatus.PeripheralDeviceStatus : null; } }

        protected PrinterStatus CurrentRS232CBusyStatus { get { return this.CurrentPrintingDeviceStatus != null ? this.CurrentPrintingDeviceStatus.PrinterStatus : null; } }

        protected ErrorStatus CurrentErrorStatus { get { return this.CurrentPrintingDeviceStatus != null ? this.CurrentPrintingDeviceStatus.ErrorStatus : null; } }

        protected PaperStatus CurrentPaperStatus { get { return this.CurrentPrintingDeviceStatus != null ? this.CurrentPrintingDeviceStatus.PaperStatus : null; } }

        public Boolean IsReady { get { return !this.ErrorCondition && !this.IsPrinting && !this.BusyAtRS232C; } }

        /// <summary>
        /// Mechanical damage also counts as an error here. A null status makes IsOnline false, so
        /// ErrorCondition is true and IsReady is false.
        /// </summary>
        public Boolean ErrorCondition { get { return !this.IsOnline || !this.PaperFixated || this.KnifeError || this.Jammed || this.PaperOut || this.UnrecoverableError || this.TemperatureOrVoltageInvalidRange || this.MechanicalDamage; } }

        public Boolean IsPrinting { get { return false; } }

        /// <summary>
        /// Busy here means the peripheral status says the link to the printing device is not
        /// established. With no status it reports false, and IsReady is already false through
        /// IsOnline.
        /// </summary>
        public Boolean BusyAtRS232C { get { return CurrentPrinterStatus != null ? !CurrentPrinterStatus.Связь_с_печатающим_устройством_установлена : false; } }

        public Boolean IsOnline { get { return this.CurrentPrinterStatus != null && this.CurrentRS232CBusyStatus != null && this.CurrentErrorStatus != null && this.CurrentPaperStatus != null; } }

        public Boolean PaperFixated { get { return !this.CoverOpen; } }

        public Boolean KnifeError { get { return this.CurrentErrorStatus != null ? this.CurrentErrorStatus.Повреждение_ножа : false; } }

        public Boolean Jammed { get { return this.CurrentErrorStatus != null ? this.CurrentErrorStatus.Повреждение_ножа : false; } }

        public Boolean PaperOut { get { return this.CurrentPaperStatus != null ? this.CurrentPaperStatus.Чековая_лента_закончилась : false; } }

        public Boolean UnrecoverableError { get { return this.CurrentErrorStatus != null ? this.CurrentErrorStatus.Невосстановимая_ошибка : false; } }

        public Boolean MechanicalDamage { get { return this.CurrentErrorStatus != null ? this.CurrentErrorStatus.Механическое_повреждение : false; } }

        /// <summary>
        /// True when the status says the print head temperature is not normal.
        /// </summary>
        public Boolean TemperatureOrVoltageInvalidRange { get { return this.CurrentErrorStatus != null ? !this.CurrentErrorStatus.Температура_печатающей_головки_в_норме : false; } }

        public Boolean CoverOpen { get { return this.CurrentRS232CBusyStatus != null ? this.CurrentRS232CBusyStatus.Крышка_ККТ_открыта : false; } }

        public Boolean CashDrawerOpen { get { return this.CurrentPrinterStatus != null ? !this.CurrentPrinterStatus.Сигнал_с_денежного_ящика : false; } }

        public Boolean PaperNearEnd { get { return this.CurrentPaperStatus != null ? this.CurrentPaperStatus.Чековая_лента_близка_к_концу : false; } }

        public PRIM88PrinterAdapter(PRIM88DeviceDriver deviceDriver)
        {
            this.DeviceDriver = deviceDriver;
            // The loader turns query failures into a null status, which every status property
            // treats as missing data.
            this.PrintingDeviceStatusCache = new DataCache<PrintingDeviceStatus>(500, InitializePrintingDeviceStatus);

            // Runs after the cache is created, so the device is in printer mode with its defaults
            // before any print call.
            this.InitializeState_Internal();
        }

        /// <summary>
        /// Status loader: returns the printing-device status, or logs the exception and returns
        /// null.
        /// </summary>
        protected PrintingDeviceStatus InitializePrintingDeviceStatus()
        {
            try
            {
                return this.DeviceDriver.Состояние_печатающего_устройства();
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
            // Checks the execution state first, so printer mode is requested only when the device
            // is not already in it. This query is not wrapped in a try block, so a failure here
            // escapes from the constructor. Dispose makes the same check before it leaves the
            // mode.
            CommandExecutionStatus commandExecutionStatus = this.DeviceDriver.Текущее_состояние_выполнения_команды();

            if (!commandExecutionStatus.Работа_в_режиме_принтера)
                this.DeviceDriver.Установка_режима_принтера();

            // Default layout that the print calls rely on: left margin 16, line spacing 52, left
            // alignment and the USA character set.
            this.DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            this.DeviceDriver.SetCharacterRightSideSpacing(0);
            this.DeviceDriver.SetLeftMargin(16);
            this.DeviceDriver.SetLineSpacing(52);
            this.DeviceDriver.SelectJustification(PRIM88Justification.LeftAligned);
            this.DeviceDriver.SelectAnInternationalCharacterSet(PRIM88CharSet.USA);
        }

        /// <summary>
        /// Geometry to match PrintFontString. The area is 480 wide with 12x24 cells. TOTAL and
        /// SHTRIH_2 report 24x48, BOLD and SHTRIH_4 report 24x24, and every other font reports
        /// 12x24. With these numbers, 480 / 24 gives 20 enlarged cells against 40 normal ones.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
           UInt16 defaultWidth = 480;
           Byte defaultCharacterWidth = 12;
           Byte defaultCharacterHeight = 24;

           Byte doubleCharacterWidth = Convert.ToByte(defaultCharacterWidth * 2);
           Byte doubleCharacterHeight = Convert.ToByte(defaultCharacterHeight * 2);
           
           switch (font)
           {
               case PrinterFont.NORMAL:
               case PrinterFont.SHTRIH_1:
                   return new FontSettings(defaultWidth, defaultCharacterWidth, defaultCharacterHeight);
               case PrinterFont.TOTAL:
               case PrinterFont.SHTRIH_2:
                   return new FontSettings(defaultWidth, doubleCharacterWidth, doubleCharacterHeight);
               case PrinterFont.BOLD:
               case PrinterFont.SHTRIH_4:
                   return new FontSettings(defaultWidth, doubleCharacterWidth, defaultCharacterHeight);
               default:
                   return new FontSettings(defaultWidth, defaultCharacterWidth, defaultCharacterHeight);
           }
        }

        public void PrintFontString(PrinterFont font, String text)
        {
            // Every branch ends the line with PrintAndFeedPaperOneLine. TOTAL turns on the third
            // and fourth SelectPrintModes flags and BOLD only the fourth. Both then switch all
            // flags off, so the next string starts plain. The sizes ReadFontSettings reports for
            // these fonts have to stay in step with these flags.
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    {
                        this.DeviceDriver.SelectPrintModes(false, false, false, false, false);
                        this.DeviceDriver.Buffer(text);
                        this.DeviceDriver.PrintAndFeedPaperOneLine();
                        break;
                    }
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    {
                        this.DeviceDriver.SelectPrintModes(false, false, true, true, false);
                        this.DeviceDriver.Buffer(text);
                        this.DeviceDriver.PrintAndFeedPaperOneLine();
                        this.DeviceDriver.SelectPrintModes(false, false, false, false, false);
                        break;
                    }
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    {
                        this.DeviceDriver.SelectPrintModes(false, false, false, true, false);
                        this.DeviceDriver.Buffer(text);
                        this.DeviceDriver.PrintAndFeedPaperOneLine();
                        this.DeviceDriver.SelectPrintModes(false, false, false, false, false);
                        break;
                    }
                default:
                    {
                        this.DeviceDriver.SelectPrintModes(false, false, false, false, false);
                        this.DeviceDriver.Buffer(text);
                        this.DeviceDriver.PrintAndFeedPaperOneLine();
                        break;
                    }
            }
        }

        public void FeedNPrintLines(Byte linesCount)
        {
            this.DeviceDriver.PrintAndFeedNLines(linesCount);
        }

        public void FeedNDotRows(Byte rowsCount)
        {
            // Each requested dot row becomes two feed units, sent in steps of at most 255. For
            // example, 200 rows give 400, sent as one step of 255 and one of 145. The largest
            // input, 255, gives 510: two steps of 255 and a final step of 0, which is still sent.
            Int32 point = rowsCount * 2;
            Byte fullCycles = Convert.ToByte(point / 255);
            Byte remain = Convert.ToByte(point % 255);

            for (Int32 i = 0; i < fullCycles; i++)
            {
                this.DeviceDriver.PrintAndFeedPaper(255);
            }

            this.DeviceDriver.PrintAndFeedPaper(remain);
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            // FullCut and PartialCut are the PRIM88CutMode aliases for codes 0x00 and 0x01; any
            // other generic mode throws NotSupportedException.
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    this.DeviceDriver.SelectCutModeAndCutPaper(PRIM88CutMode.FullCut, 0);
                    break;
                case PrinterCutMode.PartialCut:
                    this.DeviceDriver.SelectCutModeAndCutPaper(PRIM88CutMode.PartialCut, 0);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // Uses the FeedAndFullCut and FeedAndPartialCut aliases, codes 0x41 and 0x42;
            // unsupported modes throw as in PerformKnifeCut.
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    this.DeviceDriver.SelectCutModeAndCutPaper(PRIM88CutMode.FeedAndFullCut, 0);
                    break;
                case PrinterCutMode.PartialCut:
                    this.DeviceDriver.SelectCutModeAndCutPaper(PRIM88CutMode.FeedAndPartialCut, 0);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        public Int32 GetGraphicLineWidth()
        {
            return 64;
        }

        public void PrintGraphic(IGraphic graphic)
        {
            return;
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        public void Dispose()
        {
            // Leaves printer mode only when the device reports being in it, undoing the switch
            // made in InitializeState_Internal. A null driver skips the device query altogether.
            if (this.DeviceDriver != null)
            {
                if (this.DeviceDriver.Текущее_состояние_выполнения_команды().Работа_в_режиме_принтера)
                    this.DeviceDriver.Выход_из_режима_принтера();
            }
        }
    }
}
