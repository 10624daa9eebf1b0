/*
 * Fixed set of four PIRIT fonts, each with a number, a cell size and width and height stretch
 * flags. Every instance adds itself to a static map by number when it is created, and the lookup
 * methods search that map.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
	/// <summary>
	/// Шрифты ПИРИТ: сочетания растяжения символа по ширине и высоте (ESC !, биты 0 и 1)
	/// </summary>
	public sealed class PIRITFont
	{
		/// <summary>
		/// Must stay above the font fields. Static fields initialize in text order, so moving it
		/// below them would leave it null when the constructors call Map.Add.
		/// </summary>
		private static readonly Dictionary<byte, PIRITFont> Map = new Dictionary<byte, PIRITFont>();

		public static readonly PIRITFont FONT_1 = new PIRITFont(1, 13, 24, true, true);
		public static readonly PIRITFont FONT_2 = new PIRITFont(2, 13, 20, true, false);
		public static readonly PIRITFont FONT_3 = new PIRITFont(3, 10, 24, false, true);
		public static readonly PIRITFont FONT_4 = new PIRITFont(4, 10, 20, false, false);

		public byte Number { get; private set; }	// Номер шрифта
		public byte Width { get; private set; }		// Ширина символа
		public byte Height { get; private set; }	// Высота символа
		public bool MoreWidth { get; private set; }	// Растянут по ширине
		public bool MoreHeight { get; private set; }	// Растянут по высоте

		/// <summary>
		/// Unknown numbers give null. Both GetBySize overloads use First and throw
		/// InvalidOperationException when nothing matches; for example, GetBySize(10, 20) returns
		/// FONT_4.
		/// </summary>
		public static PIRITFont GetByNumber(byte number)
		{
			return Map.ContainsKey(number) ? Map[number] : null;
		}

		public static PIRITFont GetBySize(bool moreWidth, bool moreHeight)
		{
			return Map.Values.First(x => x.MoreWidth == moreWidth && x.MoreHeight == moreHeight);
		}

		public static PIRITFont GetBySize(byte width, byte height)
		{
			return Map.Values.First(x => x.Width == width && x.Height == height);
		}

		private PIRITFont(byte number, byte width, byte height, bool moreWidth, bool moreHeight)
		{
			Number = number;
			Width = width;
			Height = height;
			MoreWidth = moreWidth;
			MoreHeight = moreHeight;
			Map.Add(number, this);
		}
	}
}
