/*
 * Presents a fiscal printer's device driver through the IPrinterAdapter interface. The constructor
 * creates the driver and applies validated configuration inside one programming session. It then
 * caches the font, brightness, spacing, padding and paper-dependent line widths that the rest of
 * the class reads. Status properties are derived from the driver's StateFlags, and null flags mean
 * the device is offline. Text is truncated to a line length computed from the cached values, while
 * graphics and barcodes are sent to PrintImageFromHost as raw dot rows.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Comparasion;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F
{
	public class ATOL77FPrinterAdapter : IPrinterAdapter
	{
		#region Constants

		/// <summary>
		/// Lower bound on characters per row. It validates configured CharsPerRow and also rejects
		/// the width derived from the paper size.
		/// </summary>
		private const Int32 MIN_TEXT_WIDTH = 36;

		#endregion

		#region Properties

		protected ATOL77FDeviceDriver DeviceDriver { get; private set; }

		#region Driver's state properties

		/// <summary>
		/// IsPrinting is always false here, so readiness depends on ErrorCondition alone.
		/// </summary>
		public bool IsReady
		{
			get
			{
				return !ErrorCondition && !IsPrinting;
			}
		}

		/// <summary>
		/// True when flags are null (offline), the cover is open, the knife reports an error or
		/// paper is out; Jammed and UnrecoverableError are constant false.
		/// </summary>
		public bool ErrorCondition
		{
			get
			{
				return 	(!IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut) ||
						UnrecoverableError;
			}
		}

		public bool IsPrinting { get { return false; } }

		#endregion

		#region Printer's state properties

		public bool IsOnline
		{
			get
			{
				// Null StateFlags is read as offline; the flag properties below guard the same
				// null and report false in that case.
				return DeviceDriver.StateFlags != null;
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
				return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.KnifeError;
			}
		}

		public bool Jammed { get { return false; } }

		public bool PaperOut
		{
			get
			{
				return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsPaperOut;
			}
		}

		public bool UnrecoverableError { get { return false; } }

		public bool CoverOpen
		{
			get
			{
				return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsCoverOpen;
			}
		}

		public bool CashDrawerOpen
		{
			get
			{
				return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsMoneyBoxOpen;
			}
		}

		/// <summary>
		/// Reads the same IsPaperOut flag as PaperOut, so both properties report the same value.
		/// </summary>
		public bool PaperNearEnd
		{
			get
			{
				return DeviceDriver.StateFlags != null && DeviceDriver.StateFlags.IsPaperOut;
			}
		}

		#endregion

		#region Printer settings

		/// <summary>
		/// Settings cached after initialization; text, cut, graphic and barcode methods use these
		/// instead of querying the driver again.
		/// </summary>
		private ATOL77FFont actualFont;
		private Byte actualBrightness;
		private Byte actualCharsPerRow;
		private UInt16 actualPixelsPerRow;
		private Byte actualLeftPadding;
		private Byte actualLineSpacing;
		private Single actualBarcodeFontSize;
		private String actualBarcodeFontName;

		#endregion

		#endregion

		#region Construction

		public ATOL77FPrinterAdapter(ATOL77FPrinterAdapterConfiguration configuration)
		{
			DeviceDriver = new ATOL77FDeviceDriver(configuration.ProtocolImplementation, configuration.AccessPassword, configuration.UserAccessPassword);
			InitialzieInternal(configuration);
		}

		#endregion

		#region Internal methods
		
		/// <summary>
		/// Every configuration value that is set must be in range, or a DriverException is thrown
		/// from inside PerformProgramming; an unset value leaves the device's current setting
		/// untouched.
		/// </summary>
		protected void InitialzieInternal(ATOL77FPrinterAdapterConfiguration configuration)
		{
			// A beep marks the start and, at the end of the method, successful completion of
			// initialization.
			DeviceDriver.Beep(2000, 200);
			DeviceDriver.PerformProgramming(() =>
			{
				if (configuration.FontNumber.HasValue)
				{
					if (!configuration.FontNumber.Value.IsBetween<Byte>(1, 7))
					{
						throw new DriverException("Номер шрифта должен быть в диапазоне от 1 до 7");
					}
					DeviceDriver.Font = ATOL77FFont.GetByNumber(configuration.FontNumber.Value);
				}
				if (configuration.Brightness.HasValue)
				{
					if (!configuration.Brightness.Value.IsBetween<Byte>(1, 15))
					{
						throw new DriverException("Яркость должна быть в диапазоне от 1 до 15");
					}
					DeviceDriver.Brightness = configuration.Brightness.Value;
				}
				if (configuration.CharsPerRow.HasValue)
				{
					if (!configuration.CharsPerRow.Value.IsBetween<Byte>(MIN_TEXT_WIDTH, 64))
					{
						throw new DriverException("Количество символов в строке должно быть в диапазоне от 36 до 64");
					}
					DeviceDriver.CharsPerRow = configuration.CharsPerRow.Value;
				}
				if (configuration.LineSpacing.HasValue)
				{
					if (!configuration.LineSpacing.Value.IsBetween<Byte>(1, 15))
					{
						throw new DriverException("Междустрочный интервал должен быть в диапазоне от 1 до 15");
					}
					DeviceDriver.LineSpacing = configuration.LineSpacing.Value;
				}
				if (configuration.LeftPadding.HasValue)
				{
					if (!configuration.LeftPadding.Value.IsBetween<Byte>(0, 24))
					{
						throw new DriverException("Отступ слева должен быть в диапазоне от 0 до 24");
					}
					DeviceDriver.LeftPadding = configuration.LeftPadding.Value;
				}
				// Checked after the settings are written; the device must allow string printing or
				// initialization fails.
				if (!DeviceDriver.PrintStringAvailable)
				{
					throw new DriverException("Печать строк запрещена. Для того что бы разрешить печать необходимо перейти в таблицу 2 ряд 1 поле 51 и изменить значение на 1");
				}
				// Values are read back from the device within the session, so the cache holds what
				// the device reports rather than the configuration.
				actualFont = DeviceDriver.Font;
				actualBrightness = DeviceDriver.Brightness;
				actualLineSpacing = DeviceDriver.LineSpacing;
				actualLeftPadding = DeviceDriver.LeftPadding;
			});
			// Derived from MaxCharsCount, not from the configured CharsPerRow; narrow paper scales
			// by 58/80 and the cast truncates. For example, 48 chars gives 34.8, stored as 34, and
			// 576 pixels gives 417.6, stored as 417.
			actualCharsPerRow = configuration.Use80mmPaper ? DeviceDriver.MaxCharsCount : (Byte)(((Decimal)DeviceDriver.MaxCharsCount / 80) * 58);
			actualPixelsPerRow = configuration.Use80mmPaper ? DeviceDriver.MaxPixelsCount : (UInt16)(((Decimal)DeviceDriver.MaxPixelsCount / 80) * 58);
			actualBarcodeFontName = configuration.BarcodeFontName;
			actualBarcodeFontSize = configuration.BarcodeFontSize;
			// Runs after the session, so narrow paper that yields fewer than 36 characters, as in
			// 34 above, aborts construction.
			if (actualCharsPerRow < MIN_TEXT_WIDTH)
			{
				throw new DriverException("При текущих настройках количество символов печатаемых на одной строке составляет {0}, что меньше минимально допустимого значения {1}".FillWith(actualCharsPerRow, MIN_TEXT_WIDTH));
			}
			Log.Debug(builder =>
				builder.AppendLine("Установленные настройки принтера: {0}", PrinterDriverType.ATOL77F.Code)
					.AppendLine("Use80mmPaper: {0}", configuration.Use80mmPaper)
					.AppendLine("FontNumber: {0}", actualFont.Number)
					.AppendLine("Brightness: {0}", actualBrightness)
					.AppendLine("CharsPerRow: {0}", actualCharsPerRow)
					.AppendLine("PixelsPerRow: {0}", actualPixelsPerRow)
					.AppendLine("LineSpacing: {0}", actualLineSpacing)
					.AppendLine("LeftPadding: {0}", actualLeftPadding)
					.AppendLine("BarcodeFontName: {0}", actualBarcodeFontName)
					.AppendFormat("BarcodeFontSize: {0}", actualBarcodeFontSize)
			);
			DeviceDriver.Beep(2000, 200);
		}
		
		#endregion

		#region Text printing

		/// <summary>
		/// With 48 chars per row and a font width of 12, normalWidth is 576, the double-width
		/// character width is 24 and totalHeight is 24 * 24 = 576. Wide fonts therefore keep the
		/// same first value with doubled character width. TOTAL and BOLD give identical settings,
		/// and unknown fonts fall back to normal.
		/// </summary>
		public IFontSettings ReadFontSettings(PrinterFont font)
		{
			Byte unitFontWidth = actualFont.Width;
			Byte unitFontHeight = actualFont.Height;

			Int32 normalWidth = actualCharsPerRow * unitFontWidth;
			Int32 totalCharsPerLine = actualCharsPerRow / 2;
			Int32 totalWidth = unitFontWidth * 2;
			Int32 totalHeight = totalWidth * totalCharsPerLine;

			switch (font)
			{
				case PrinterFont.NORMAL:
				case PrinterFont.SHTRIH_1:
					return new FontSettings((UInt16)normalWidth, unitFontWidth, unitFontHeight);
				case PrinterFont.TOTAL:
				case PrinterFont.SHTRIH_2:
					return new FontSettings((UInt16)totalHeight, (Byte)totalWidth, unitFontHeight);
				case PrinterFont.BOLD:
				case PrinterFont.SHTRIH_4:
					return new FontSettings((UInt16)totalHeight, (Byte)totalWidth, unitFontHeight);
				default:
					return new FontSettings((UInt16)normalWidth, unitFontWidth, unitFontHeight);
			}
		}

		/// <summary>
		/// Each text is truncated to the LineLength of its font group. TOTAL and BOLD both print
		/// through PrintBoldString, and any other font prints as normal.
		/// </summary>
		public void PrintFontString(PrinterFont font, String text)
		{
			switch (font)
			{
				case PrinterFont.NORMAL:
				case PrinterFont.SHTRIH_1:
					DeviceDriver.PrintString(text.Truncate(ReadFontSettings(font: PrinterFont.NORMAL).LineLength));
					break;
				case PrinterFont.TOTAL:
				case PrinterFont.SHTRIH_2:
					DeviceDriver.PrintBoldString(text.Truncate(ReadFontSettings(font: PrinterFont.TOTAL).LineLength));
					break;
				case PrinterFont.BOLD:
				case PrinterFont.SHTRIH_4:
					DeviceDriver.PrintBoldString(text.Truncate(ReadFontSettings(font: PrinterFont.BOLD).LineLength));
					break;
				default:
					DeviceDriver.PrintString(text.Truncate(ReadFontSettings(font: PrinterFont.NORMAL).LineLength));
					break;
			}
		}

		public void FeedNPrintLines(Byte linesCount)
		{
			DeviceDriver.FeedPaper(linesCount);
		}

		/// <summary>
		/// Dot-row feed is done by sending a one-byte image row with rowsCount as its repeat count.
		/// </summary>
		public void FeedNDotRows(Byte rowsCount)
		{
			DeviceDriver.PrintImageFromHost(rowsCount, shift: 0, data: new Byte[1]);
		}

		public void PerformKnifeCut(PrinterCutMode cutMode)
		{
			// Full cut maps to driver code 0 and partial cut to 1; any other mode throws
			// NotSupportedException.
			switch(cutMode)
			{
				case PrinterCutMode.FullCut: DeviceDriver.CutPaper(0); break;
				case PrinterCutMode.PartialCut: DeviceDriver.CutPaper(1); break;
				default: throw new NotSupportedException();
			}
		}

		public void PerformSafeKnifeCut(PrinterCutMode cutMode)
		{
			// Feeds six lines before cutting, or seven when the font number is above 3.
			Byte lines = 6;
			if (actualFont.Number > 3) lines++;
			FeedNPrintLines(lines);
			PerformKnifeCut(cutMode);
		}

		#endregion

		#region Graphic

		/// <summary>
		/// Eight pixels per byte, so 576 pixels give 72 bytes per graphic row.
		/// </summary>
		public Int32 GetGraphicLineWidth()
		{
			return actualPixelsPerRow / 8;
		}

		public void PrintGraphic(IGraphic graphic)
		{
			// Each normalized row is sent separately with a repeat count of 1, and every byte goes
			// through Reverse before sending.
			var normalized = graphic.Normalize(GetGraphicLineWidth());
			var lines = normalized.ToArray();
			for (int i = 0; i < lines.GetLength(dimension: 0); i++)
				DeviceDriver.PrintImageFromHost(
					repeatCount: 1,
					shift: 0,
					data: lines[i].Select(x => x.Reverse()).ToArray()
				);
		}

		#endregion

		#region Barcodes

		public Compabilities GetCompabilities()
		{
			return new Compabilities();
		}

		public void PrintBarcode(Byte[] barcode)
		{
			// The barcode bytes become a UInt64 formatted with leading zeros to at least 12
			// digits.
			var bc = barcode.ToUInt64().ToString("000000000000");
			// The bitmap width passed to the EAN13 builder is capped at 256 pixels.
			var bitmapWidth = actualPixelsPerRow >= 256 ? 256 : actualPixelsPerRow;
			var ean13 = new EAN13Barcode(bc, bitmapWidth, height: 1);
			var lines = ean13.Parts.SelectMany(x => x.Lines).ToList();
			var width = lines.Sum(x => x.Width);
			// x0 is used as the repeat count, so bar height follows bar width; y0 is the shift
			// that centres the bars. With 576 pixels and width 190, that gives 106 repeated rows
			// shifted by 288 - 95 = 193.
			var x0 = (UInt16)(width / 1.78);
			var y0 = (UInt16)(actualPixelsPerRow / 2 - width / 2);

			DeviceDriver.PrintImageFromHost(
				repeatCount: x0,
				shift: y0,
				data: lines.SelectMany(x => x.Bits).ToBytes().Select(x => x.Reverse()).ToArray()
			);

			// A 20-pixel strip under the bars carries the guard extensions in its upper half and
			// the digits.
			const Int32 HEIGHT = 20;
			const Int32 baseLineY = HEIGHT / 2;

			using (var bitmap = new Bitmap(width, HEIGHT, PixelFormat.Format24bppRgb))
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					// Guard lines are painted only down to baseLineY, so they extend below the bar
					// block while the digit lines stop.
					var guardParts = ean13.Parts.OfType<GuardPart>().SelectMany(x => x.Lines);
					foreach (var item in guardParts)
						graphics.FillRectangle(item.Bits.First() ? Brushes.Black : Brushes.White, item.Index * item.Width, 0, item.Width, baseLineY);
					var digitParts = ean13.Parts.OfType<DigitPart>();
					using (var font = new Font(actualBarcodeFontName, actualBarcodeFontSize, FontStyle.Regular, GraphicsUnit.Pixel))
					foreach (var item in digitParts)
					{
						var line = item.Lines.First();
						// Each digit is drawn one pixel right of the first line of its part,
						// starting at the top of the strip.
						graphics.DrawString(item.Digit.ToString(), font, Brushes.Black, new PointF(line.Index * line.Width + 1, 0), StringFormat.GenericTypographic);
					}
				}
				// The bitmap is thresholded at 140 into monochrome rows, each printed once with
				// shift y0 so it aligns under the bars.
				var pixels = bitmap.ToMonochromePixels(140).ToList();
				foreach (var row in pixels)
					DeviceDriver.PrintImageFromHost(repeatCount: 1, shift: y0, data: row.ToBytes().Select(x => x.Reverse()).ToArray());
			}
		}

		#endregion

		#region Disposable

		/// <summary>
		/// The driver is nulled after disposal, so a second call does nothing.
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
	}}
