/*
 * Drives the AURAFR01 printer through AURAFR01DeviceDriver behind IPrinterAdapter. The constructor
 * creates the driver and calls InitialzieInternal, which programs the device and caches the
 * resulting layout in the actual* fields. Every later text, graphic and barcode method reads those
 * fields. Pictures and barcodes are sent row by row through PrintImageFromHost with first argument
 * 1, and are printed by a closing call with first argument 4. All status properties derive from
 * the driver's StateFlags.
 */
using System;
using System.Collections;
using System.Linq;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Comparasion;
using com.aldalin.brasalor.Commons.Helpers.Serialization;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.Converting;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01
{
    public class AURAFR01PrinterAdapter : IPrinterAdapter, IDisposable
    {
        #region Константы

        /// <summary>
        /// Bounds the configured CharsPerRow, and is checked again against the row width derived
        /// from the paper size.
        /// </summary>
        private const int MIN_TEXT_WIDTH = 36;                  // Минимальная ширина текста
        private const byte EXACT_DISTANCE_TO_KNIFE_IN_DOTS = 104;        // Точное расстояние от печатающей головки принтера до линии реза в точках

        #endregion

        #region Собственные поля

        /// <summary>
        /// Read back from the driver during programming. ReadFontSettings dereferences it for
        /// character width and height.
        /// </summary>
        private AURAFR01Font actualFont;                        // Фактически установленный шрифт
        /// <summary>
        /// Comes from the driver's MaxCharsCount scaled to the paper width, not from the configured
        /// CharsPerRow. Every line width in ReadFontSettings is built from it.
        /// </summary>
        private byte actualCharsPerRow;                         // Фактическое количество символов в строке
        /// <summary>
        /// Graphic row width in pixels. GetGraphicLineWidth divides it by 8, and PrintBarcode uses
        /// it to cap and centre barcodes.
        /// </summary>
        private ushort actualPixelsPerRow;                      // Фактическое количество пикселей в строке
        private byte actualCharSpacing;                         // Фактическое межсимвольное расстояние
        private byte actualLeftPadding;                         // Фактический левый отступ
        private byte actualLineSpacing;                         // Фактический межстрочный интервал
        private float actualBarcodeFontSize;                    // Фактический размер шрифта бар-кода
        private string actualBarcodeFontName;                   // Фактическое имя шрифта бар-кода

        #endregion

        #region Реализация интерфейса IPrinterAdapter

        /// <summary>
        /// Programs the driver at once, so a constructed adapter is either configured or the
        /// constructor has thrown.
        /// </summary>
        public AURAFR01PrinterAdapter(AURAFR01PrinterAdapterConfiguration configuration)
        {
            DeviceDriver = new AURAFR01DeviceDriver(
                protocolImplementation: configuration.ProtocolImplementation,
                accessPassword: configuration.AccessPassword,
                userAccessPassword: configuration.UserAccessPassword);

            InitialzieInternal(configuration);
        }

        /// <summary>
        /// Each optional setting is range-checked and written only when given; null LeftPadding and
        /// CharsPerRow become 0 and 63 instead. The actual* values are read back from the driver
        /// rather than copied from the configuration, so a setting left null still yields the
        /// device's current value.
        /// </summary>
        protected void InitialzieInternal(AURAFR01PrinterAdapterConfiguration configuration)
        {
            DeviceDriver.Beep(2000, 200);

            DeviceDriver.PerformProgramming(() =>
            {
                // Установка номера шрифта
                if (configuration.FontNumber != null)
                {
                    // A failed check throws out of PerformProgramming after any earlier settings
                    // were already assigned to the driver. Checking first also keeps GetByNumber,
                    // which returns null for unknown numbers, from passing null to the driver.
                    if (!configuration.FontNumber.Value.IsBetween<byte>(1, 4))
                    {
                        throw new DriverException("Номер шрифта должен быть в диапазоне от 1 до 4");
                    }

                    DeviceDriver.Font = AURAFR01Font.GetByNumber((byte) configuration.FontNumber.Value);
                }

                // Установка межсимвольного расстояния
                if (configuration.CharSpacing != null)
                {
                    if (!configuration.CharSpacing.Value.IsBetween<byte>(1, 15))
                    {
                        throw new DriverException("Межсимвольный интервал должен быть в диапазоне от 1 до 15");
                    }

                    DeviceDriver.CharSpacing = configuration.CharSpacing.Value;
                }

                // Установка межстрочного интервала
                if (configuration.LineSpacing != null)
                {
                    if (!configuration.LineSpacing.Value.IsBetween<byte>(1, 15))
                    {
                        throw new DriverException("Междустрочный интервал должен быть в диапазоне от 1 до 15");
                    }

                    DeviceDriver.LineSpacing = configuration.LineSpacing.Value;
                }

                // Установка левого отступа
                if (configuration.LeftPadding != null)
                {
                    if (!configuration.LeftPadding.Value.IsBetween<byte>(0, 40))
                    {
                        throw new DriverException("Отступ слева должен быть в диапазоне от 0 до 40");
                    }

                    DeviceDriver.LeftPadding = configuration.LeftPadding.Value;
                }
                else
                {
                    DeviceDriver.LeftPadding = 0;
                }

                // Установка количества печатаемых символов на одной строке
                if (configuration.CharsPerRow != null)
                {
                    if (!configuration.CharsPerRow.Value.IsBetween<byte>(MIN_TEXT_WIDTH, 63))
                        throw new DriverException("Количество символов в строке должно быть в диапазоне от 36 до 63");

                    DeviceDriver.CharsPerRow = configuration.CharsPerRow.Value;
                }
                else
                {
                    DeviceDriver.CharsPerRow = 63;
                }

                // Запоминаем установленные параметры

                actualFont = DeviceDriver.Font;
                actualCharSpacing = DeviceDriver.CharSpacing;
                actualLineSpacing = DeviceDriver.LineSpacing;
                actualLeftPadding = DeviceDriver.LeftPadding;
            });

            // Запоминаем установленные параметры

            actualCharsPerRow = (configuration.Use80mmPaper)
                ? DeviceDriver.MaxCharsCount
                : (byte)((decimal)DeviceDriver.MaxCharsCount / 80 * 58);

            // Narrow paper scales the driver's maxima by 58/80. The maths is done in decimal so
            // the division does not truncate to 0 first, and the result is then cast down. For
            // example, a maximum of 48 characters gives 34.8, cast to 34, which fails the
            // MIN_TEXT_WIDTH check below.
            actualPixelsPerRow = (configuration.Use80mmPaper)
                ? DeviceDriver.MaxPixelsCount
                : (ushort)((decimal)DeviceDriver.MaxPixelsCount / 80 * 58);

            actualBarcodeFontName = configuration.BarcodeFontName;
            actualBarcodeFontSize = configuration.BarcodeFontSize;

            // Проверяем корректность установки

            if (actualCharsPerRow < MIN_TEXT_WIDTH)
            {
                // Thrown after programming, so the device already holds the settings written above
                // even though construction fails.
                throw new DriverException("При текущих настройках количество символов печатаемых на одной строке составляет {0}, что меньше минимально допустимого значения {1}"
                    .FillWith(actualCharsPerRow, MIN_TEXT_WIDTH));
            }

            // Выведем информацию в лог

            Log.Debug(builder =>
            {
                builder.AppendLine()
                    .AppendLine("Установленные настройки принтера: {0}", PrinterDriverType.AURAFR01.Code)
                    .AppendLine("Use80mmPaper: {0}", configuration.Use80mmPaper)
                    .AppendLine("FontNumber: {0}", actualFont.Number)
                    .AppendLine("CharsPerRow: {0}", actualCharsPerRow)
                    .AppendLine("PixelsPerRow: {0}", actualPixelsPerRow)
                    .AppendLine("CharSpacing: {0}", actualCharSpacing)
                    .AppendLine("LineSpacing: {0}", actualLineSpacing)
                    .AppendLine("LeftPadding: {0}", actualLeftPadding)
                    .AppendLine("BarcodeFontName: {0}", actualBarcodeFontName)
                    .AppendFormat("BarcodeFontSize: {0}", actualBarcodeFontSize);
            });

            // Reached only when every check passed, so a failed initialization ends after a single
            // beep.
            DeviceDriver.Beep(2000, 200);
        }

        /// <summary>
        /// Widths are the character count times the font's character width. TOTAL and BOLD use
        /// doubled characters, so the count is halved and rounded down. For example, 47 characters
        /// of width 6 give NORMAL 282 and TOTAL 23 * 12 = 276. BOLD gets the same settings as
        /// TOTAL, and any other font gets NORMAL's.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            byte charWidth = actualFont.Width;
            byte charHeight = actualFont.Height;
            ushort widthForNormalFont = (ushort)(actualCharsPerRow * charWidth);
            int charsForTotalFont = actualCharsPerRow / 2;      // округляем в меньшую сторону!
            byte totalCharWidth = (byte)(charWidth * 2);
            ushort widthForTotalFont = (ushort)(totalCharWidth * charsForTotalFont);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(widthForNormalFont, charWidth, charHeight);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(widthForTotalFont, totalCharWidth, charHeight);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(widthForTotalFont, totalCharWidth, charHeight);

                default:
                    return new FontSettings(widthForNormalFont, charWidth, charHeight);
            }
        }

        /// <summary>
        /// Cuts the text to the LineLength of the matching font's settings before sending it. TOTAL
        /// and BOLD both go through PrintBoldString, and any other font prints as NORMAL.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.PrintString(text.Truncate((int)ReadFontSettings(PrinterFont.NORMAL).LineLength));
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.PrintBoldString(text.Truncate((int)ReadFontSettings(PrinterFont.TOTAL).LineLength));
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.PrintBoldString(text.Truncate((int)ReadFontSettings(PrinterFont.BOLD).LineLength));
                    break;

                default:
                    DeviceDriver.PrintString(text.Truncate((int) ReadFontSettings(PrinterFont.NORMAL).LineLength));
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.FeedPaper(linesCount);
        }

		public void FeedNDotRows(byte rowsCount)
		{
		}
	    
        /// <summary>
        /// FullCut sends 0 to CutPaper and PartialCut sends 1. Any other mode throws before
        /// anything reaches the device.
        /// </summary>
        public void PerformKnifeCut(PrinterCutMode cutMode)
        {                                          
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.CutPaper(0);
                    break;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.CutPaper(1);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sends one zero byte with first argument 106 before the cut. For an unsupported mode,
        /// that call has already gone out when PerformKnifeCut throws.
        /// </summary>
        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {                                                                      
            // Грузим пустую графику, чтобы оборвать графику
            DeviceDriver.PrintImageFromHost(106, 0, new byte[1]);

            PerformKnifeCut(cutMode);
        }

        /// <summary>
        /// Gives whole bytes, rounded down. For example, 576 pixels give 72, and the 58/80 scaling
        /// of 576, which is 417, gives 52.
        /// </summary>
        public int GetGraphicLineWidth()
        {
            return actualPixelsPerRow / 8;
        }

        /// <summary>
        /// Rows are stored top to bottom after trimming the empty bytes that all rows share on each
        /// side.
        /// </summary>
        public void PrintGraphic(IGraphic graphic)
        {				   
			// Нормализуем графику и разбиваем на массив байтов
			var normalized = graphic.Normalize(GetGraphicLineWidth());
			var bytes = normalized
				.ToArray();

			// Считаем количество пустых байт вначале графики (слева) и вконце (справа)
			var bitLines = bytes
				.Select(x => new BitArray(x))
				.ToArray();


			// Takes the smallest index of a row's first set bit across all rows. Rows without a
			// set bit give -1 and are dropped, and an entirely blank graphic yields 0, so nothing
			// is trimmed.
			int emptyBitsFromLeft = bitLines
				.Select(x => x.IndexOf(true))
                .Where(x => x != -1)
                .DefaultIfEmpty(0)
                .Min();

			// Runs the same search on reversed rows to find the empty bits shared on the right.
			int emptyBitsFromRight = bitLines
				.Select(x => x.Reverse().IndexOf(true))
                .Where(x => x != -1)
                .DefaultIfEmpty(0)
                .Min();
            
            // Only whole bytes are trimmed. For example, 13 empty bits on the left remove one
            // byte, and the remaining 5 bits stay in the row.
            int leftEmptyBytes = emptyBitsFromLeft / 8;
			int rightEmptyBytes = emptyBitsFromRight / 8;

			// Обрезаем отступы вначале и вконце графики
            ushort xOffset = (ushort)(leftEmptyBytes * 8);
            // Every row loses the same bytes. xOffset, in pixels, goes with each row so the
            // trimmed picture keeps its horizontal position.
            bytes = bytes
				.Select(x => x.Skip(leftEmptyBytes).Take(x.Length - leftEmptyBytes - rightEmptyBytes).ToArray())
				.ToArray();

			// Сохраняем ее в памяти принтера								  
			
			var maxLineLength = bytes
				.Max(x => x.Length);
		   
			var linesCount = bytes.Length;
			
			// A graphic with no rows never gets here, because Max above throws
			// InvalidOperationException on an empty sequence.
			foreach (var line in bytes)
			{
                DeviceDriver.PrintImageFromHost(1, xOffset, line.Select(x => x.Reverse()).ToArray());
			}

            // For example, 5 rows get a sixth, all-zero row as long as the longest row.
            if (linesCount % 2 != 0) // Нечетное количество строк не подразумевает полноценного формата храения информации принтере
                DeviceDriver.PrintImageFromHost(1, xOffset, new byte[maxLineLength]);

			// Выполняем печать
            DeviceDriver.PrintImageFromHost(4, 0, new byte[1]);
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        /// <summary>
        /// First sends the bars as one image. Then it draws the guard bars and digits into a
        /// 20-pixel-high bitmap, sends that row by row at the same offset, and prints with first
        /// argument 4.
        /// </summary>
        public void PrintBarcode(byte[] barcode)
        {

            // Zero-padded to at least 12 digits: 123 becomes "000000000123".
            var code = barcode.ToUInt64().ToString("000000000000");

            var barcodeElement = new EAN13Barcode(data: code, width: actualPixelsPerRow >= 256 ? 256 : actualPixelsPerRow, height: 1);

            var lines = barcodeElement.Parts
                .SelectMany(x => x.Lines)
                .ToList();

            int barcodeWidth = lines
                .Sum(x => x.Width);

            // For example, a barcode 191 pixels wide gives 107.3, cast to 107, which the check
            // below raises to 108.
            ushort verticalBarcodeAlign = (ushort)(barcodeWidth / 1.78);            // Фиксированное расстояние P в пикселях, отделяющее штрихкод от образа, т.к. необходимо, чтобы лента механически выровнялась 
            
            // Centres the barcode, with each half found by integer division. For example, 417
            // pixels and a 190-pixel barcode give 208 - 95 = 113.
            ushort marginRight = (ushort)((actualPixelsPerRow / 2) - (barcodeWidth / 2));

            // Обязательно ширина и высота должны быть кратны 2!!!

            if (verticalBarcodeAlign % 2 != 0)
            {
                verticalBarcodeAlign++;
            }

            byte[] barcodeBytes = lines.SelectMany(x => x.Bits)
                .ToBytes()
                .Select(x => x.Reverse()).ToArray();

            int pixelsCount = verticalBarcodeAlign * barcodeBytes.Length;

            double maxDots = 3.8;                           // 4096 Dots = 3 814.697265625 * 1024^-1

            // Keeps distance times byte count at or below 3891.2. For example, 38 bytes at
            // distance 106 give 4028, so the distance becomes 3891.2 / 38, cast to 102.
            if (((double)pixelsCount / 1024) > maxDots)
            {
                verticalBarcodeAlign = (ushort)(maxDots * 1024 / barcodeBytes.Length);               // Расстояние отделяющее штрихкод от образа (максимум 4096 пиксилей для формата printImageFromHost)
            }

            DeviceDriver.PrintImageFromHost(verticalBarcodeAlign, marginRight, barcodeBytes);

            int fullHeight = 20;                            // Вся высота под штрих-код и цифры
            int barcodeHeight = fullHeight / 2;             // Высота штриход и высототна под цифры

            // Guard bars fill the top 10 pixels of this bitmap, and the digits are drawn from its
            // top edge.
            using (var image = new System.Drawing.Bitmap(barcodeWidth, fullHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (var bitmap = System.Drawing.Graphics.FromImage(image))
                {
                    bitmap.Clear(System.Drawing.Color.White);
                    var bars = barcodeElement.Parts.OfType<GuardPart>().SelectMany(x => x.Lines);

                    foreach (var bar in bars)
                    {
                        // A bar is black when its first bit is set. Its x position is its index
                        // times its width.
                        bitmap.FillRectangle((bar.Bits.First() ? System.Drawing.Brushes.Black : System.Drawing.Brushes.White), bar.Index * bar.Width, 0, bar.Width, barcodeHeight);
                    }

                    var digits = barcodeElement.Parts.OfType<DigitPart>();

                    foreach (var digit in digits)
                    {
                        var line = digit.Lines.First();
                        // A new font is made for each digit and disposed right after drawing. The
                        // size is in pixels.
                        using (var font = new System.Drawing.Font(actualBarcodeFontName, actualBarcodeFontSize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
                        {
                            bitmap.DrawString(digit.Digit.ToString(), font, System.Drawing.Brushes.Black, new System.Drawing.PointF(line.Index * line.Width + 1, 0), System.Drawing.StringFormat.GenericTypographic);
                        }
                    }
                }


                // Pixels with brightness below 140 on the 0–255 scale become set bits.
                var pixels = image.ToMonochromePixels(140).ToList();

                // As in PrintGraphic, an odd row count gets one more row, here of 8 clear bits
                // whatever the bitmap's width.
                if (pixels.Count % 2 != 0)
                {
                    pixels.Add(new bool[8]);
                }

                foreach (var pixelBit in pixels)
                {
                    DeviceDriver.PrintImageFromHost(1, marginRight, pixelBit.ToBytes().Select(x => x.Reverse()).ToArray());
                }

                DeviceDriver.PrintImageFromHost(4, 0, new byte[1]);
            }
        }

        /// <summary>
        /// Disposes the driver once and drops it, so a second call does nothing. Status properties
        /// read afterwards throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (DeviceDriver != null)
            {
                DeviceDriver.Dispose();
                DeviceDriver = null;
            }
        }
        #endregion

        #region Свойства

        protected AURAFR01DeviceDriver DeviceDriver { get; private set; }               // Драйвер устройства

        /// <summary>
        /// IsPrinting is always false, so readiness comes down to ErrorCondition alone.
        /// </summary>
        public bool IsReady { get { return !ErrorCondition && !IsPrinting; } }
        /// <summary>
        /// An error is reported when the printer is offline, the cover is open, the knife has
        /// failed, paper is out or a mechanical error is flagged. Jammed is always false.
        /// </summary>
        public bool ErrorCondition { get { return !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut) || UnrecoverableError; } }
        public bool IsPrinting { get { return false; } }
        /// <summary>
        /// Null StateFlags means offline. Every flag property below is then false, and
        /// ErrorCondition is true through IsOnline alone.
        /// </summary>
        public bool IsOnline { get { return DeviceDriver.StateFlags != null; } }
        public bool PaperFixated { get { return !CoverOpen; } }
        public bool KnifeError { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.KnifeError; } }
        public bool Jammed { get { return false; } }
        public bool PaperOut { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsPaperOut; } }
        public bool UnrecoverableError { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.MechanicalError; } }
        public bool CoverOpen { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsCoverOpen; } }
        public bool CashDrawerOpen { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsMoneyBoxOpen; } }
        public bool PaperNearEnd { get { return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsPaperNearEnd; } }

        #endregion
    }
}
