/*
 * Supplies provider settings for a web application. It gives default values keyed by the property
 * names of CryptoParameters, reads the raw settings string from appSettings, and expands the
 * ${basedir} placeholder used in the default paths.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters;
using System.Configuration;

namespace com.aldalin.brasalor.CryptoCore.Providers
{
    public class CryptoProviderParametersProvider : CryptoParametersProvider
    {
        public const string DEFAULT_CRYPTO_PROVIDER_TYPE = "KalkanJCE";

        public const string DEFAULT_KEYSTOTE_PATH = @"${basedir}\App_Data\KeyStore\";

        public const string DEFAULT_CASTORE_PATH = @"${basedir}\App_Data\KeyStore\CA_cert\";

        public const string DEFAULT_JARS_CLASS_PATH = @"${basedir}\Bin\Java\";

        public const string DEFAULT_JVM_OPTIONS = "-Xmx128m";

        /// <summary>
        /// Requires a current HTTP request. For example, with physical path C:\site\, the value
        /// "${basedir}\Bin\Java\" first becomes "C:\site\\Bin\Java\", and the second Replace turns
        /// it into "C:\site\Bin\Java\".
        /// </summary>
        public override String ConvertBaseDirectory(String value)
        {
            return value.Replace(@"${basedir}", System.Web.HttpContext.Current.Request.PhysicalApplicationPath).Replace(@"\\", @"\"); 
        }

        public override Dictionary<string, Object> GetDefaultValues()
        {
            // The two flags are stored as Boolean values, while UseNCALayer is the string "false",
            // matching the property types in CryptoParameters.
            Dictionary<string, Object> defaultValues = new Dictionary<string, object>()
            {
                { "Provider", DEFAULT_CRYPTO_PROVIDER_TYPE },

                { "KeystorePath", DEFAULT_KEYSTOTE_PATH },

                { "CAStorePath", DEFAULT_CASTORE_PATH },

                { "JarsClassPath", DEFAULT_JARS_CLASS_PATH },

                { "JvmOptions", DEFAULT_JVM_OPTIONS },

                { "UseCSPToVerifyData", true },

                { "UseCSPToSignData", true },

                { "CryptoServiceUrl", ""},

                { "UseNCALayer", "false"}
            };
            return defaultValues;
        }

        public override string GetCrytoParametersString()
        {
            // Returns null when the CryptoParametersString key is missing from appSettings.
            return ConfigurationManager.AppSettings["CryptoParametersString"];
        }




    }
}
