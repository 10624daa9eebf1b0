/*
 * Supplies CryptoParameters to the crypto code through overridable steps. GetCrytoParametersString
 * gives the raw string, GetDefaultValues the fallbacks, and ConvertBaseDirectory rewrites paths.
 * The base versions return an empty string, null and the value unchanged, so real settings come
 * from subclasses that override them.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Configuration;
using com.aldalin.brasalor.CryptoCore.Configuration;
using com.aldalin.brasalor.CryptoCore.Exceptions;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud;
using com.aldalin.brasalor.CryptoCore.Principal.Kalkan;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters
{
	public class CryptoParametersProvider : ICryptoParametersProvider
	{
		/// <summary>
		/// Получение строки параметров для криптопровайдера
		/// </summary>
		public virtual String GetCrytoParametersString()
		{
			return "";
		}

		/// <summary>
		/// Получение параметров для криптопровайдера
		/// </summary>
		public virtual CryptoParameters GetCryptoParameters()
		{
			// Every call builds a fresh object from the string, so callers never share an
			// instance.
			var cryptoParameters = new CryptoParametersBuilder().UseDefaultValuesIfNecessary(this.GetDefaultValues()).Build(this.GetCrytoParametersString());
			// Only these three paths pass through ConvertBaseDirectory; JavaHomePath and the other
			// fields keep their parsed values.
			cryptoParameters.KeystorePath = this.ConvertBaseDirectory(cryptoParameters.KeystorePath);
			cryptoParameters.JarsClassPath = this.ConvertBaseDirectory(cryptoParameters.JarsClassPath);
			cryptoParameters.CAStorePath = this.ConvertBaseDirectory(cryptoParameters.CAStorePath);
			return cryptoParameters;
		}

		/// <summary>
		/// Получение параметров для криптопровайдера на подпись
		/// </summary>
		public virtual CryptoParameters GetCryptoParametersSign<T>()
		{
			// The type argument is not used here, so signing and verification get the same
			// parameters unless a subclass overrides these methods.
			return this.GetCryptoParameters();
		}

		/// <summary>
		/// Получение параметров для криптопровайдера на верификацию
		/// </summary>
		public virtual CryptoParameters GetCryptoParametersVerify<T>()
		{
			return this.GetCryptoParameters();
		}

		public virtual Dictionary<String, Object> GetDefaultValues()
		{
			return null;
		}

		public virtual String ConvertBaseDirectory(String value)
		{
			return value;
		}
	}
}
