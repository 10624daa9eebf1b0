/*
 * Registers each way of reaching the OFD through a proxy (none, the system settings, a custom
 * HTTP proxy) as one singleton instance keyed by its code string.
 * GetByCode turns a code into the matching instance or null, and Values lists every registered
 * proxy type.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Enums
{
	public sealed class ProxyType
	{
		private static readonly Dictionary<string, ProxyType> Map = new Dictionary<string, ProxyType>();

		public static readonly ProxyType NONE = new ProxyType("NONE");

		public static readonly ProxyType DEFAULT = new ProxyType("DEFAULT");

		public static readonly ProxyType CUSTOM = new ProxyType("CUSTOM");

		public string Code
		{
			get;
			private set;
		}

		public static IEnumerable<ProxyType> Values
		{
			get
			{
				return ProxyType.Map.Values;
			}
		}

		public static ProxyType GetByCode(string code)
		{
			return (ProxyType.Map.ContainsKey(code) ? ProxyType.Map[code] : null);
		}

		private ProxyType(string code)
		{
			this.Code = code;
			ProxyType.Map.Add(code, this);
		}
	}
}
