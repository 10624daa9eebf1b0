/*
 * Defines four AURAFR01 fonts, one for each combination of widened and heightened characters.
 * Widening doubles the width from 6 to 12, and heightening doubles the height from 12 to 24. The
 * private constructor registers each font in Map by number, so no other instances can exist.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01
{
	/// <summary>
	/// Шрифты АУРА-ФР-01: сочетания растяжения символа по ширине и высоте (таблица 2, поля 56 и 34)
	/// </summary>
	public sealed class AURAFR01Font
	{
		private static readonly Dictionary<byte, AURAFR01Font> Map = new Dictionary<byte, AURAFR01Font>();

		public static readonly AURAFR01Font FONT_1 = new AURAFR01Font(1, 6, 12, false, false);
		public static readonly AURAFR01Font FONT_2 = new AURAFR01Font(2, 6, 24, false, true);
		public static readonly AURAFR01Font FONT_3 = new AURAFR01Font(3, 12, 12, true, false);
		public static readonly AURAFR01Font FONT_4 = new AURAFR01Font(4, 12, 24, true, true);

		public byte Number { get; private set; }	// Номер шрифта
		public byte Width { get; private set; }		// Ширина символа
		public byte Height { get; private set; }	// Высота символа
		public bool MoreWidth { get; private set; }	// Растянут по ширине
		public bool MoreHeight { get; private set; }	// Растянут по высоте

		/// <summary>
		/// Returns null for any number other than 1 to 4.
		/// </summary>
		public static AURAFR01Font GetByNumber(byte number)
		{
			return Map.ContainsKey(number) ? Map[number] : null;
		}

		public static AURAFR01Font GetBySize(bool moreWidth, bool moreHeight)
		{
			// The four fonts cover every pair of flags, so First always finds a match and never
			// throws.
			return Map.Values.First(x => x.MoreWidth == moreWidth && x.MoreHeight == moreHeight);
		}

		private AURAFR01Font(byte number, byte width, byte height, bool moreWidth, bool moreHeight)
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
