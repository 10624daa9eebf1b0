/*
 * Stands in for a real printer so that receipt layout code can run unchanged while only the text
 * is captured. Font widths, graphic width, capabilities and status come from the wrapped adapter,
 * so lines are sized as they would be on paper. Feeds, cuts and graphics do nothing. Both buffers
 * keep growing with each PrintFontString call until their owner reads them.
 */
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    /// <summary>
    /// Записывает текст чека вместо печати: строка в ContentBuffer и шрифт строки в MetaDataBuffer
    /// (по строке метаданных на строку текста, строки разделены '\n'); размеры шрифтов и состояние - от базового адаптера
    /// </summary>
    public class BillContentPrinterAdapter : IPrinterAdapter
    {
        protected IPrinterAdapter BasePrinterAdapter { get; private set; }

        public StringBuilder ContentBuffer { get; private set; }

        public StringBuilder MetaDataBuffer { get; private set; }

        public bool IsReady { get { return BasePrinterAdapter.IsReady; } }
        public bool IsPrinting { get { return BasePrinterAdapter.IsPrinting; } }
        public bool ErrorCondition { get { return BasePrinterAdapter.ErrorCondition; } }
        public bool IsOnline { get { return BasePrinterAdapter.IsOnline; } }
        public bool PaperFixated { get { return BasePrinterAdapter.PaperFixated; } }
        public bool KnifeError { get { return BasePrinterAdapter.KnifeError; } }
        public bool Jammed { get { return BasePrinterAdapter.Jammed; } }
        public bool PaperOut { get { return BasePrinterAdapter.PaperOut; } }
        public bool UnrecoverableError { get { return BasePrinterAdapter.UnrecoverableError; } }
        public bool CoverOpen { get { return BasePrinterAdapter.CoverOpen; } }
        public bool CashDrawerOpen { get { return BasePrinterAdapter.CashDrawerOpen; } }
        public bool PaperNearEnd { get { return BasePrinterAdapter.PaperNearEnd; } }

        public BillContentPrinterAdapter(IPrinterAdapter basePrinterAdapter)
        {
            BasePrinterAdapter = basePrinterAdapter;
            ContentBuffer = new StringBuilder();
            MetaDataBuffer = new StringBuilder();
        }

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            return BasePrinterAdapter.ReadFontSettings(font);
        }

        public void PrintFontString(PrinterFont font, string text)
        {
            // A separator is added only before the second and later lines, so neither buffer
            // starts with '\n'. Testing both buffers keeps them in step: if the first text was
            // empty but its metadata was not, the next call still separates both. For example, "A"
            // then "B" gives "A\nB".
            if (ContentBuffer.Length > 0 || MetaDataBuffer.Length > 0)
            {
                ContentBuffer.Append('\n');
                MetaDataBuffer.Append('\n');
            }

            ContentBuffer.Append(text);
            MetaDataBuffer.Append(font.ToMetadata());
        }

        public void FeedNPrintLines(byte linesCount)
        {
        }

        public void FeedNDotRows(byte rowsCount)
        {
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
        }

        public int GetGraphicLineWidth()
        {
            return BasePrinterAdapter.GetGraphicLineWidth();
        }

        public void PrintGraphic(IGraphic graphic)
        {
        }

        public Compabilities GetCompabilities()
        {
            return BasePrinterAdapter.GetCompabilities();
        }

        /// <summary>
        /// Does not dispose the wrapped adapter; that is left to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
