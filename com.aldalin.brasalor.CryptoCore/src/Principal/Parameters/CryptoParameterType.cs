/*
 * Names the keys of the crypto parameter string. The values, not the constant names, appear in the
 * string: KeyStorePath is "KeystorePath", DefaultKey is "DefaultKeyUID", DefaultPin is
 * "DefaultPIN" and DefaultInn is "DefaultINN". The builder and serializer repeat these strings as
 * literals, so any change here must be made there too.
 */
using System;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters
{
	public class CryptoParameterType
	{
		public const String Provider                   = "Provider";
		public const String KeyStorePath               = "KeystorePath";
		public const String DefaultKey                 = "DefaultKeyUID";
		public const String DefaultPin                 = "DefaultPIN";
		public const String UseCSPToVerifyData         = "UseCSPToVerifyData";
		public const String UseCSPToSignData           = "UseCSPToSignData";
		public const String JavaHomePath               = "JavaHomePath";
		public const String JarsClassPath              = "JarsClassPath";
		public const String JvmOptions                 = "JvmOptions";
		public const String Container                  = "Container";
		public const String StoreLocation              = "StoreLocation";
		public const String CryptoServiceUrl		   = "CryptoServiceUrl";
		public const String DefaultInn                 = "DefaultINN";
		public const string CAStorePath                = "CAStorePath";
		public const string UseNCALayer                = "UseNCALayer";
	}
}
