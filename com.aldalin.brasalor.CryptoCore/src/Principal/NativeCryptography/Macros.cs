/*
 * Holds the CryptoAPI algorithm-class bits, which sit in bits 13 to 15 of an algorithm id, and
 * maps an id's class to a key spec number.
 */
using System;

namespace com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography
{
	public class Macros
	{
		public const Int32 ALG_CLASS_ANY          = (0);
		public const Int32 ALG_CLASS_SIGNATURE    = (1 << 13);
		public const Int32 ALG_CLASS_MSG_ENCRYPT  = (2 << 13);
		public const Int32 ALG_CLASS_DATA_ENCRYPT = (3 << 13);
		public const Int32 ALG_CLASS_HASH         = (4 << 13);
		public const Int32 ALG_CLASS_KEY_EXCHANGE = (5 << 13);
		public const Int32 ALG_CLASS_ALL          = (7 << 13);

		public static Int32 GET_ALG_CLASS(Int32 x)
		{
			return (x & ALG_CLASS_ALL);
		}

		/// <summary>
		/// The signature class gives 2 and the key-exchange class gives 1, the CryptoAPI
		/// AT_SIGNATURE and AT_KEYEXCHANGE specs; any other class gives 0. Example: 0x2400 &amp;
		/// 0xE000 = 0x2000, the signature class, so the result is 2.
		/// </summary>
		public static Int32 GetKeyNumber(Int32 algorithmId)
		{
			if (GET_ALG_CLASS(algorithmId) == ALG_CLASS_SIGNATURE)
			{
				return 2;
			}
			else if (GET_ALG_CLASS(algorithmId) == ALG_CLASS_KEY_EXCHANGE)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
}
