/*
 * Extension helpers that read CryptoParameters for other parts of the system. They convert the
 * settings to the JCE provider's parameter object, split JVM options, and choose the store
 * location, the provider's jar folder and the Kalkan client mode.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.System;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet.XmlResolver;
using kz.aldalin.jce.consts;
using Environment = System.Environment;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters.Extensions
{
	public static class CryptoParametersExtensions
	{
		public static kz.aldalin.jce.provider.CryptoParameters ConvertToJceParameters(this CryptoParameters parameters)
		{
			var jceParameters = new kz.aldalin.jce.provider.CryptoParameters();
			// Every string except Provider goes through DefaultValueIfEmpty, so an empty value
			// reaches the JCE object as "". The store type is always STORE_INTERNAL_CONTAINER,
			// whatever the parameters hold.
			jceParameters
				.setProvider(parameters.Provider)
				.setKeystorePath(parameters.KeystorePath.DefaultValueIfEmpty())
				.setCAStorePath(parameters.CAStorePath.DefaultValueIfEmpty())
				.setDefaultKeyUID(parameters.DefaultKeyUID.DefaultValueIfEmpty())
				.setDefaultPIN(parameters.DefaultPIN.DefaultValueIfEmpty())
				.setStoreType(parameters.GetStorageType())
				.setContainer(parameters.Container.DefaultValueIfEmpty())
				;
			return jceParameters;
		}

		private static String DefaultValueIfEmpty(this String source)
		{
			return source.IsNotEmpty() ? source : "";
		}

		private static Int32 GetStorageType(this CryptoParameters parameters)
		{
			return StorageType.STORE_INTERNAL_CONTAINER;
		}

		public static readonly String[] ArrayItemSeparators = new[] { "|" };

		/// <summary>
		/// Splits on "|" and drops empty pieces, so "-Xmx512m||-Dx=1" gives two options; an empty
		/// setting returns null rather than an empty array.
		/// </summary>
		public static String[] GetJVMOptions(this CryptoParameters source)
		{
			if(source.JvmOptions.IsEmpty())
				return null;

			return source.JvmOptions.Split(ArrayItemSeparators, StringSplitOptions.RemoveEmptyEntries);
		}

		public static Boolean UseMachineKeyStore(this CryptoParameters parameters)
		{
			StoreLocation location;
			// The match is case-insensitive, and Enum.TryParse also accepts numbers:
			// "localmachine" and "2" give true, while "CurrentUser", null or unknown text give
			// false.
			if (Enum.TryParse(value: parameters.StoreLocation, ignoreCase: true, result: out location))
			{
				return location == StoreLocation.LocalMachine;
			}
			return false;
		}

		public static string GetCryptoProviderJarClassPath(this CryptoParameters parameters)
		{
			// Names are checked in this order with a case-sensitive Contains, so the first match
			// wins. "KalkanJCE" goes to the Kalkan folder, e.g. JarsClassPath "jars" gives
			// "jars\Kalkan". No match returns "".
			if (parameters.Provider.Contains("VipNet"))
			{
				return Path.Combine(parameters.JarsClassPath, "VipNet");
			}
			else if (parameters.Provider.Contains("OpenSSL"))
			{
				return Path.Combine(parameters.JarsClassPath, "OpenSSL");
			}
			else if (parameters.Provider.Contains("Kalkan"))
			{
				return Path.Combine(parameters.JarsClassPath, "Kalkan");
			}

			return "";
		}

		public static String GetKalkanClientApplication(this CryptoParameters parameters)
		{
			if(parameters.Provider.NotIn("Kalkan", "KalkanJCE"))
				return String.Empty;

			// The lower-cased UseNCALayer picks the mode: "Auto" gives AUTO, "True" gives
			// NCALAYER, and anything else, "false" included, gives KALKAN.
			switch (parameters.UseNCALayer.ToLower())
			{
				case "auto":
					return "AUTO";
				case "true":
					return "NCALAYER";
				default:
					return "KALKAN";
			}
		}
	}
}
