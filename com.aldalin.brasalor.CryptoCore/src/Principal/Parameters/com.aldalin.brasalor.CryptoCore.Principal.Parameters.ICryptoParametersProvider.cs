/*
 * Declares how crypto parameters are supplied: as a string, as an object, per type for signing or
 * verifying, and as defaults.
 */
using System.Collections.Generic;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters
{
    public interface ICryptoParametersProvider
    {
        string GetCrytoParametersString();
        CryptoParameters GetCryptoParameters();
        /// <summary>
        /// The sign and verify variants are generic, so the parameters returned can differ by type
        /// argument.
        /// </summary>
        CryptoParameters GetCryptoParametersSign<T>();
        CryptoParameters GetCryptoParametersVerify<T>();
        Dictionary<string, object> GetDefaultValues();
        string ConvertBaseDirectory(string value);
    }
}
