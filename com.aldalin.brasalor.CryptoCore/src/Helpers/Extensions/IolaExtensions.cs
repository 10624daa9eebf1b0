/*
 * Chainable extension methods that configure an IolaCOM2 instance in place and return the same
 * instance; one points key and certificate at one keystore path, the other sets the PIN.
 */
using IolaCOM;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
	public static class IolaExtensions
	{
		public static IolaCOM2 InitializePKCS12Keystore(this IolaCOM2 source, string keystorePath)
		{
			source.KeyType = 17;
			source.CertType = 17;
			source.KeyPath = keystorePath;
			source.CertPath = keystorePath;

			return source;
		}

		public static IolaCOM2 SetDefaultPIN(this IolaCOM2 source, string value)
		{
			source.SetPIN(value);
			return source;
		}
	}

}
