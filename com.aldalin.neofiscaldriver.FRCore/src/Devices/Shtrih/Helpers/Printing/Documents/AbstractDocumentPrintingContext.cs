/*
 * Forms the base layer of line-oriented printing: all output goes through CurrentPrinter, and each
 * line is laid out in an InternalAlignableString sized to the font's line length. The overloads
 * reduce to printing one aligned string per line. Alignment is passed as an action that places
 * text into the line, with ALIGNED_LEFT, ALIGNED_CENTER and ALIGNED_RIGHT ready-made. Wrapping
 * splits long text into pieces of a given width before each piece is aligned. CurrentPrinter must
 * be set before any helper is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents {

	public abstract class AbstractDocumentPrintingContext {

		protected PrinterDriver CurrentPrinter { get; set; }

		// вернуть длину строки при печати определённым шрифтом в символах
		protected int FONT_LINE_LENGTH(PrinterFont font) {
			return CurrentPrinter.FontLineLength(font);
		}

		// распечатать строковое значение
		protected void PRINT(PrinterFont font, string text) {
			CurrentPrinter.PrintFontString(font, text);
		}


		/// <summary>
		/// The line object gets the font's current line length, so LEFT, RIGHT and CENTER inside
		/// the action lay out within that width. The result is then sent to the printer as one
		/// string.
		/// </summary>
		protected void PRINT(PrinterFont font, Action<InternalAlignableString> textAligningAction) {
			var alignableString = new InternalAlignableString(FONT_LINE_LENGTH(font));

			textAligningAction(alignableString);

			CurrentPrinter.PrintFontString(font, (string) alignableString);
		}
		protected void PRINT(PrinterFont font, string textLine, Action<InternalAlignableString, string> aligningAction) {
			PRINT(font, alignableString =>
				aligningAction(alignableString, textLine));
		}

		// sugar
		protected void PRINT(PrinterFont font, IEnumerable<string> textLines, Action<InternalAlignableString, string> aligningAction) {
			// One printer line per element, so an empty sequence prints nothing.
			foreach (var currentTextLine in textLines) {
				PRINT(font, currentTextLine, aligningAction);
			}
		}


		// вывод строки, перенесённой по ширине строки шрифта
		protected void PRINT_WRAPED(PrinterFont font, string text, Action<InternalAlignableString, string> aligningAction) {
			// The width comes from the printer for this font, so lines fit only when every
			// character takes one position in that font.
			PRINT(font, WRAPED_TO(FONT_LINE_LENGTH(font), text), aligningAction);
		}

	
		// не использовать, если вы не уверены в том,
		// что при печати определённым шрифтом будет одинаковым количество символов в строке
		protected string[] WRAPED_TO(int lineLength, string source) {
			return WRAP_TO(lineLength, source);
		}

		// не использовать, если вы не уверены в том,
		// что при печати определённым шрифтом будет одинаковым количество символов в строке
		// wrapping строки в соответствии с максимально возможной длиной строки
		protected string[] WRAP_TO(int lineLength, string source) {
			// WrapSmartTo is given "\n" as the joiner and ' ' as the break character, and the
			// joined result is split back on "\n". The null-conditional passes a null result
			// through.
			return source
				.WrapSmartTo(lineLength, "\n", ' ')
				?.Split('\n');
		}


		protected string TRIM(string source) {
			return source.Trim();
		}

		// обертка, чтобы использовать нормальный синтаксис
		protected string FORMAT(string format, params object[] args) {
			// Invariant culture keeps number formatting independent of the machine's regional
			// settings; for example, the decimal separator is always '.'.
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		// покрасивше
		protected T ACCORDING_TO<T>(T source) {
			// Returns its argument unchanged, only so calls read naturally.
			return source;
		}


		// sugar
		protected string[] SKIP_EMPTY(params string[] parts) {
			// Keeps the non-empty parts in their original order.
			return parts
				.Where(x => x.IsNotEmpty())
				.ToArray();
		}

		// sugar
		protected string AGGREGATE_EXPRESSION_PARTS(params string[] parts) {
			// Joins the parts with a single space between them.
			return parts.ToString(x => x, " ");
		}

		protected class InternalAlignableString {

			/// <summary>
			/// Each fluent method changes this one AlignableString and returns the wrapper, so a
			/// chain of calls builds a single line. The placeholder defaults to a space and wrap
			/// defaults to true.
			/// </summary>
			private AlignableString BaseAlignableString { get; }

			public InternalAlignableString(int length, char placeholderCharacter = ' ', bool wrap = true) {
				BaseAlignableString = new AlignableString(length, placeholderCharacter, wrap);
			}

			public InternalAlignableString PLACEHOLDER(char value) {
				BaseAlignableString.Placeholder(value);
				return this;
			}

			public InternalAlignableString LEFT(string text) {
				BaseAlignableString.Left(text);
				return this;
			}

			public InternalAlignableString RIGHT(string text) {
				BaseAlignableString.Right(text);
				return this;
			}

			public InternalAlignableString CENTER(string text) {
				BaseAlignableString.Center(text);
				return this;
			}

			public override string ToString() {
				return BaseAlignableString.ToString();
			}

			/// <summary>
			/// Explicit cast used by PRINT to hand the finished line to the printer.
			/// </summary>
			public static explicit operator string(InternalAlignableString source) {
				return source.ToString();
			}

		}


		protected static readonly PrinterFont NORMAL_TEXT = PrinterFont.DEFAULT;
		protected static readonly PrinterFont TOTAL_TEXT = PrinterFont.TOTAL;
		protected static readonly PrinterFont BOLD_TEXT = PrinterFont.BOLD;


		// shortcuts
		protected static readonly Action<InternalAlignableString, string> ALIGNED_LEFT = (x, y) => x.LEFT(y);
		protected static readonly Action<InternalAlignableString, string> ALIGNED_CENTER = (x, y) => x.CENTER(y);
		protected static readonly Action<InternalAlignableString, string> ALIGNED_RIGHT = (x, y) => x.RIGHT(y);


		protected static readonly string EMPTY = string.Empty;

	}

}
