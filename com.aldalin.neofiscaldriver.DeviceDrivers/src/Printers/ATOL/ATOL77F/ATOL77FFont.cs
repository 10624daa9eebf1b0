/*
 * Holds the ATOL77F fonts, each a number with a character width and height. Every constructor call
 * adds the instance to the static Map, which GetByNumber and Values read. GetByNumber returns null
 * for a number that is not registered, such as 0 or 8. Map is declared above the FONT_ fields
 * because static initializers run in text order, so the fields would otherwise find Map null.
 */
using com.aldalin.brasalor.Commons;
using System.Collections.Generic;
using System.Collections;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Comparasion;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.Converting;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F
{
	public sealed class ATOL77FFont
	{
		private static readonly Dictionary<byte, ATOL77FFont> Map = new Dictionary<byte, ATOL77FFont>();

		public static readonly ATOL77FFont FONT_1 = new ATOL77FFont(1, 12, 24);
		public static readonly ATOL77FFont FONT_2 = new ATOL77FFont(2, 12, 20);
		public static readonly ATOL77FFont FONT_3 = new ATOL77FFont(3, 12, 16);
		public static readonly ATOL77FFont FONT_4 = new ATOL77FFont(4, 12, 10);
		public static readonly ATOL77FFont FONT_5 = new ATOL77FFont(5, 12, 10);
		public static readonly ATOL77FFont FONT_6 = new ATOL77FFont(6, 10, 14);
		public static readonly ATOL77FFont FONT_7 = new ATOL77FFont(7, 9, 14);

		public byte Number { get; private set; }	// Номер шрифта
		public byte Width { get; private set; }		// Ширина символа
		public byte Height { get; private set; }	// Высота символа

		public static IEnumerable<ATOL77FFont> Values { get { return Map.Values; } }

		public static ATOL77FFont GetByNumber(byte number)
		{
			return Map.ContainsKey(number) ? Map[number] : null;
		}

		/// <summary>
		/// Public, so any new instance also joins Map and Values. Reusing a number already taken,
		/// such as 1 to 7, makes Dictionary.Add throw ArgumentException.
		/// </summary>
		public ATOL77FFont(byte number, byte width, byte height)
		{
			Number = number;
			Width = width;
			Height = height;
			Map.Add(number, this);
		}
	}
}
