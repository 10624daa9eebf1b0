/*
 * Implements the printer adapter over the system print service. Printing calls only queue a draw
 * action plus a height function for each element, and nothing reaches the printer until a knife
 * cut or Dispose runs PrintBill. PrintBill takes and clears the queue, then lays the elements out
 * top to bottom in points, starting a new page when the next element would pass the bottom margin.
 * Heights are measured on the print page's Graphics at print time, while ReadFontSettings measures
 * on a throwaway bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    /// <summary>
    /// Печать на принтер Windows (GDI): строки, изображения и штрихкоды чека накапливаются
    /// и отправляются на принтер одним заданием при отрезке чека
    /// </summary>
    public class WindowsPrinterAdapter : IPrinterAdapter
    {
        // Точек на дюйм у чековых принтеров; страница размечается в пунктах (1/72 дюйма): в этой единице
        // текст и изображения ложатся одинаково и в GDI, и в печати Mono (CUPS)
        const float PRINTER_DPI = 203f;
        /// <summary>
        /// Also converts printer dots to points (dots × 72 / 203) and margin hundredths of an inch
        /// to points (× 72 / 100).
        /// </summary>
        const float PAGE_UNITS_PER_INCH = 72f;
        /// <summary>
        /// Bytes per graphic line; PrintGraphic draws 64 × 8 = 512 dots per row, one bit per dot.
        /// </summary>
        const int GRAPHIC_LINE_WIDTH = 64;

        readonly string printerName;
        readonly int billWidth;
        readonly Font normalFont;
        readonly Font boldFont;
        readonly Font totalFont;
        readonly Font barcodeFont;
        /// <summary>
        /// Parallel to billElementHeights: index i in both lists describes the same element, which
        /// holds because AddElement adds to both together.
        /// </summary>
        readonly List<Action<Graphics, PointF>> billElements = new List<Action<Graphics, PointF>>();
        readonly List<Func<Graphics, float>> billElementHeights = new List<Func<Graphics, float>>();

        public bool IsReady { get { return !ErrorCondition && !IsPrinting; } }
        public bool ErrorCondition { get { return !IsOnline; } }
        public bool IsPrinting { get { return false; } }
        /// <summary>
        /// Recomputed on every read from fresh PrinterSettings, so IsReady and ErrorCondition
        /// follow whether the named or default printer is valid right now.
        /// </summary>
        public bool IsOnline { get { return CreatePrinterSettings().IsValid; } }
        /// <summary>
        /// The remaining states return fixed values and never query the device.
        /// </summary>
        public bool PaperFixated { get { return true; } }
        public bool KnifeError { get { return false; } }
        public bool Jammed { get { return false; } }
        public bool PaperOut { get { return false; } }
        public bool UnrecoverableError { get { return false; } }
        public bool CoverOpen { get { return false; } }
        public bool CashDrawerOpen { get { return false; } }
        public bool PaperNearEnd { get { return false; } }

        /// <param name="printerName">Имя принтера (null - принтер по умолчанию)</param>
        /// <param name="billWidth">Количество символов в строке чека (0 - по ширине области печати)</param>
        public WindowsPrinterAdapter(string printerName, int billWidth, string fontName, float fontSize, string barcodeFontName, float barcodeFontSize)
        {
            this.printerName = printerName;
            this.billWidth = billWidth;
            normalFont = new Font(fontName, fontSize, FontStyle.Regular);
            boldFont = new Font(fontName, fontSize, FontStyle.Bold);
            // Same face in bold at twice the size: 10 pt becomes 20 pt.
            totalFont = new Font(fontName, fontSize * 2, FontStyle.Bold);
            barcodeFont = new Font(barcodeFontName, barcodeFontSize, FontStyle.Regular);
        }

        PrinterSettings CreatePrinterSettings()
        {
            var settings = new PrinterSettings();
            // A null name leaves the settings on the system default printer.
            if (printerName != null) { settings.PrinterName = printerName; }
            return settings;
        }

        Font SelectFont(PrinterFont font)
        {
            // TOTAL and SHTRIH_2 share the large font, and BOLD and SHTRIH_4 share the bold one;
            // any other value falls back to the normal font.
            switch (font)
            {
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return totalFont;
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return boldFont;
                default:
                    return normalFont;
            }
        }

        /// <summary>
        /// Measures one W on a 1×1 bitmap, so metrics are available without a printer or a print
        /// job.
        /// </summary>
        static SizeF MeasureCharacter(Font font)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Display;
                return graphics.MeasureString("W", font, PointF.Empty, StringFormat.GenericTypographic);
            }
        }

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            SizeF normalCharacter = MeasureCharacter(normalFont);
            SizeF character = MeasureCharacter(SelectFont(font));

            // With a bill width set, the area is that many normal characters rounded up: 42
            // characters of 7.3 units give ceil(306.6) = 307. With 0 or less, it uses the default
            // page's printable area width.
            int printableAreaWidth = billWidth > 0
                ? (int)Math.Ceiling(billWidth * normalCharacter.Width)
                : (int)CreatePrinterSettings().DefaultPageSettings.PrintableArea.Width;

            // Character sizes are rounded up before the byte cast; FontSettings derives the line
            // length from these values.
            return new FontSettings((ushort)printableAreaWidth, (byte)Math.Ceiling(character.Width), (byte)Math.Ceiling(character.Height));
        }

        /// <summary>
        /// Высота строки шрифта, измеренная на странице принтера (печать Mono рисует шрифт крупнее его метрик)
        /// </summary>
        static float LineHeight(Graphics graphics, Font font)
        {
            return graphics.MeasureString("W", font, PointF.Empty, StringFormat.GenericTypographic).Height;
        }

        /// <summary>
        /// Both callbacks receive the page Graphics only when PrintBill runs, so measurements
        /// reflect the print device rather than this call.
        /// </summary>
        void AddElement(Func<Graphics, float> height, Action<Graphics, PointF> draw)
        {
            billElements.Add(draw);
            billElementHeights.Add(height);
        }

        public void PrintFontString(PrinterFont font, string text)
        {
            Font selectedFont = SelectFont(font);
            // The text is drawn in a single DrawString at a point, so a line wider than the page
            // is not wrapped.
            AddElement(graphics => LineHeight(graphics, selectedFont), (graphics, position) =>
                graphics.DrawString(text, selectedFont, Brushes.Black, position, StringFormat.GenericTypographic));
        }

        public void FeedNPrintLines(byte linesCount)
        {
            // Blank space only: the draw action is empty and the height is linesCount normal
            // lines, e.g. 3 lines of 9.5 points give 28.5 points.
            AddElement(graphics => LineHeight(graphics, normalFont) * linesCount, (graphics, position) => { });
        }

        public void FeedNDotRows(byte rowsCount)
        {
            // Dot rows become points: 24 rows × 72 / 203 ≈ 8.51 points.
            AddElement(graphics => rowsCount * PAGE_UNITS_PER_INCH / PRINTER_DPI, (graphics, position) => { });
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            // The cut mode is ignored; a cut sends all queued elements as one print job.
            PrintBill();
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // Queues two blank normal lines before the job is sent.
            FeedNPrintLines(2);
            PrintBill();
        }

        public int GetGraphicLineWidth()
        {
            return GRAPHIC_LINE_WIDTH;
        }

        public void PrintGraphic(IGraphic graphic)
        {
            // Each normalized line must hold at least 64 bytes because the loop reads bytes 0 to
            // 63; an empty graphic queues nothing.
            byte[][] lines = graphic.Normalize(GetGraphicLineWidth()).ToArray();
            if (lines.Length == 0) { return; }

            var bitmap = new Bitmap(GRAPHIC_LINE_WIDTH * 8, lines.Length);
            for (int y = 0; y < lines.Length; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    // Bits are read least significant first within each byte: dot x = 9 is bit 1
                    // of byte 1.
                    bool black = (lines[y][x / 8] & (1 << (x % 8))) != 0;
                    bitmap.SetPixel(x, y, black ? Color.Black : Color.White);
                }
            }

            // At 203 dots per inch the 512-dot width becomes 512 × 72 / 203 ≈ 181.6 points, about
            // 2.52 inches.
            float scale = PAGE_UNITS_PER_INCH / PRINTER_DPI;
            AddElement(graphics => bitmap.Height * scale, (graphics, position) =>
                graphics.DrawImage(bitmap, position.X, position.Y, bitmap.Width * scale, bitmap.Height * scale));
        }

        /// <summary>
        /// Штрихкод EAN-13 печатается шрифтом штрихкода
        /// </summary>
        public void PrintBarcode(byte[] barcode)
        {
            // Formats with at least 12 digits, zero-padded on the left: 123 becomes 000000000123,
            // and larger values keep all their digits.
            string code = barcode.ToUInt64().ToString("000000000000");
            AddElement(graphics => LineHeight(graphics, barcodeFont), (graphics, position) =>
                graphics.DrawString(code, barcodeFont, Brushes.Black, position, StringFormat.GenericTypographic));
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        void PrintBill()
        {
            // An empty queue sends no job, so a second cut in a row, or Dispose after a cut,
            // prints nothing.
            if (billElements.Count == 0) { return; }

            // The queue is copied and cleared before printing, so elements added afterwards form
            // the next bill.
            var elements = billElements.ToList();
            var heights = billElementHeights.ToList();
            billElements.Clear();
            billElementHeights.Clear();

            using (var document = new PrintDocument())
            {
                document.PrinterSettings = CreatePrinterSettings();
                document.DocumentName = "NeoFiscalDriver";

                // Declared outside the handler so it persists between PrintPage calls; each page
                // resumes at the first element not yet drawn.
                int next = 0;
                document.PrintPage += (sender, e) =>
                {
                    // поля страницы заданы в 1/100 дюйма
                    e.Graphics.PageUnit = GraphicsUnit.Point;
                    // MarginBounds are in hundredths of an inch: a top margin of 100 becomes 72
                    // points.
                    float top = e.MarginBounds.Top * PAGE_UNITS_PER_INCH / 100f, bottom = e.MarginBounds.Bottom * PAGE_UNITS_PER_INCH / 100f;
                    float left = e.MarginBounds.Left * PAGE_UNITS_PER_INCH / 100f;
                    float y = top;
                    // An element is placed if it ends at or above the bottom margin, or if it is
                    // the first on the page. The second rule puts an element taller than a page
                    // alone on its own page rather than producing empty pages forever.
                    while (next < elements.Count && (y + heights[next](e.Graphics) <= bottom || y == top))
                    {
                        elements[next](e.Graphics, new PointF(left, y));
                        y += heights[next](e.Graphics);
                        next++;
                    }
                    // Requests another page while elements remain; the handler then runs again,
                    // continuing from next.
                    e.HasMorePages = next < elements.Count;
                };

                document.Print();
            }
        }

        public void Dispose()
        {
            // Flushes queued elements before releasing the fonts that their closures draw with.
            PrintBill();
            normalFont.Dispose();
            boldFont.Dispose();
            totalFont.Dispose();
            barcodeFont.Dispose();
        }
    }
}
