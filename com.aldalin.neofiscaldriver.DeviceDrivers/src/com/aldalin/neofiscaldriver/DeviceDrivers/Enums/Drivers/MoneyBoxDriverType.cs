/*
 * Registers two driver types as singleton instances keyed by code, and resolves a code to its
 * instance through GetByCode, which returns null for unknown codes.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers
{
	public sealed class MoneyBoxDriverType
	{
		private static readonly Dictionary<string, MoneyBoxDriverType> Map = new Dictionary<string, MoneyBoxDriverType>();

		public static readonly MoneyBoxDriverType DEFAULT = new MoneyBoxDriverType("DEFAULT");

		public static readonly MoneyBoxDriverType SIMPLE = new MoneyBoxDriverType("SIMPLE");

		public string Code
		{
			get;
			private set;
		}

		public static IEnumerable<MoneyBoxDriverType> Values
		{
			get
			{
				return MoneyBoxDriverType.Map.Values;
			}
		}

		public static MoneyBoxDriverType GetByCode(string code)
		{
			return (MoneyBoxDriverType.Map.ContainsKey(code) ? MoneyBoxDriverType.Map[code] : null);
		}

		/// <summary>
		/// Has no null or duplicate check of its own; Dictionary.Add throws on either, so a
		/// repeated code makes type initialization fail.
		/// </summary>
		private MoneyBoxDriverType(string code)
		{
			this.Code = code;
			MoneyBoxDriverType.Map.Add(code, this);
		}
	}
}
