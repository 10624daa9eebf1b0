/*
 * Maps each NCR7197CodePage value to a numeric code page and builds the matching .NET Encoding
 * from that number. Any value without a mapping raises NotSupportedException.
 */
using System;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Helpers
{
	public static class NCR7197CodePageHelper
	{
		/// <summary>
		/// Получить с помощью кодовой страницы кодировку для текущего ПК.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static Encoding GetEncoding(this NCR7197CodePage source)
		{
			// Pages such as 437 or 866 are OEM code pages; on .NET Core, Encoding.GetEncoding
			// resolves them only after a code pages provider is registered.
			return Encoding.GetEncoding(GetEncodingCodePage(source));
		}

		public static int GetEncodingCodePage(this NCR7197CodePage source)
		{
			// For example, Cyrillic yields 866 and WindowsLatinI yields 1252.
			switch (source)
			{
				case NCR7197CodePage.USEnglish:
					return 437;

				case NCR7197CodePage.Multilingual:
					return 850;

				case NCR7197CodePage.Slavic:
					return 852;

				case NCR7197CodePage.Portuguese:
					return 860;

				case NCR7197CodePage.FrenchCanadian:
					return 863;

				case NCR7197CodePage.Nordic:
					return 865;

				case NCR7197CodePage.MultilingualWithEuroSymbol:
					return 858;

				case NCR7197CodePage.Cyrillic:
					return 866;

				case NCR7197CodePage.WindowsLatinI:
					return 1252;

				case NCR7197CodePage.Hebrew:
					return 862;

				case NCR7197CodePage.Thailand:
					return 874;

				case NCR7197CodePage.Arabic:
					return 864;

				// Any value not listed above ends here, including a number cast to the enum that
				// it does not define.
				default:
					throw new NotSupportedException();
			}
		}
	}
}
