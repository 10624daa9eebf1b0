/*
 * Registers each emulated register model as one singleton instance keyed by its code string.
 * GetByCode turns a code into the matching instance or null, and Values lists every registered
 * emulator type.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Enums
{
	public sealed class EmulatorType
	{
		private static readonly Dictionary<string, EmulatorType> Map = new Dictionary<string, EmulatorType>();

		public static readonly EmulatorType SHTRIH_FR_F_KZ = new EmulatorType("SHTRIH_FR_F_KZ");

		public static readonly EmulatorType SHTRIH_M_FR_KZ = new EmulatorType("SHTRIH_M_FR_KZ");

		public static readonly EmulatorType SHTRIH_FR_PTK_RR_02_KZ = new EmulatorType("SHTRIH_FR_PTK_RR_02_KZ");

		public string Code
		{
			get;
			private set;
		}

		public static IEnumerable<EmulatorType> Values
		{
			get
			{
				return EmulatorType.Map.Values;
			}
		}

		public static EmulatorType GetByCode(string code)
		{
			return (EmulatorType.Map.ContainsKey(code) ? EmulatorType.Map[code] : null);
		}

		private EmulatorType(string code)
		{
			this.Code = code;
			EmulatorType.Map.Add(code, this);
		}
	}
}
