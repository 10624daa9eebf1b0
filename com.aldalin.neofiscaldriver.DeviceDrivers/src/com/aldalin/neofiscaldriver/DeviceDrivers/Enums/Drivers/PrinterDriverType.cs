/*
 * Registers each printer driver type as one singleton instance keyed by its code string in a
 * static dictionary, filled as the static fields initialize in text order. GetByCode turns a code
 * into the matching instance or null, and Values lists every registered type.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers
{
	public sealed class PrinterDriverType
	{
		/// <summary>
		/// Must stay above all the instance fields, since each constructor adds to it and static
		/// fields initialize in text order.
		/// </summary>
		private static readonly Dictionary<string, PrinterDriverType> Map = new Dictionary<string, PrinterDriverType>();

		public static readonly PrinterDriverType DEFAULT = new PrinterDriverType("DEFAULT");

		public static readonly PrinterDriverType FILE = new PrinterDriverType("FILE");

		public static readonly PrinterDriverType POS = new PrinterDriverType("POS");

		public static readonly PrinterDriverType PRIM88 = new PrinterDriverType("PRIM88");

		public static readonly PrinterDriverType NCR7197 = new PrinterDriverType("NCR7197");

		public static readonly PrinterDriverType MEBIUS3K = new PrinterDriverType("MEBIUS3K");

		public static readonly PrinterDriverType AURAFR01 = new PrinterDriverType("AURAFR01");

		public static readonly PrinterDriverType WINDOWS = new PrinterDriverType("WINDOWS");

		public static readonly PrinterDriverType TG2480H = new PrinterDriverType("TG2480H");

		public static readonly PrinterDriverType FPG1000FKZ = new PrinterDriverType("FPG1000FKZ");

		public static readonly PrinterDriverType SENORGTP180 = new PrinterDriverType("SENORGTP180");

		public static readonly PrinterDriverType ATOL77F = new PrinterDriverType("ATOL77F");

		public static readonly PrinterDriverType CITIZENCTS310II = new PrinterDriverType("CITIZENCTS310II");

		public static readonly PrinterDriverType RONGTARP328 = new PrinterDriverType("RONGTARP328");

		public static readonly PrinterDriverType EPSONT88IV = new PrinterDriverType("EPSONT88IV");

        public static readonly PrinterDriverType PIRIT = new PrinterDriverType("PIRIT");

        public static readonly PrinterDriverType BIXOLONSRP350III = new PrinterDriverType("BIXOLONSRP350III");

		public static readonly PrinterDriverType BIRCHBPT3B = new PrinterDriverType("BIRCHBPT3B");
		
		public string Code
		{
			get;
			private set;
		}

		public static IEnumerable<PrinterDriverType> Values
		{
			get
			{
				return PrinterDriverType.Map.Values;
			}
		}

		/// <summary>
		/// Lookup is exact and case-sensitive: "POS" returns POS, "pos" returns null, and a null
		/// code makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static PrinterDriverType GetByCode(string code)
		{
			return (PrinterDriverType.Map.ContainsKey(code) ? PrinterDriverType.Map[code] : null);
		}

		/// <summary>
		/// No Equals override exists, but one instance per code and a private constructor make
		/// reference comparison reliable; a new type needs a field with a unique code, because a
		/// duplicate makes Add throw and the type fail to initialize.
		/// </summary>
		private PrinterDriverType(string code)
		{
			this.Code = code;
			PrinterDriverType.Map.Add(code, this);
		}
	}
}
