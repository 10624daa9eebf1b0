/*
 * Supplies crypto settings to the CryptoCore base provider: the parameter string from the
 * application's appSettings, default keystore, CA store, Java class path and JVM options, and
 * expansion of the ${basedir} token to the application's startup folder.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Providers {
    public class CryptoProviderParametersProvider : CryptoParametersProvider {
        public const string DEFAULT_KEYSTOTE_PATH = @"${basedir}\KeyStore\";
        public const string DEFAULT_CASTORE_PATH = @"${basedir}\KeyStore\CA_cert\";
        public const string DEFAULT_JARS_CLASS_PATH = @"${basedir}\Java\";
        /// <summary>
        /// Caps the Java heap at 128 MB.
        /// </summary>
        public const string DEFAULT_JVM_OPTIONS = @"-Xmx128m";

        public override string GetCrytoParametersString() {
            // Gives null when the CryptoParametersString key is absent from the config.
            return ConfigurationManager.AppSettings["CryptoParametersString"];
        }

        public override string ConvertBaseDirectory(string value) {
            // Replaces every ${basedir}, so ${basedir}\Java\ becomes the startup folder followed
            // by \Java\; a null value throws.
            return value.Replace("${basedir}", Application.StartupPath);
        }

        public override Dictionary<string, object> GetDefaultValues() {
            return new Dictionary<string, object> {
                { "KeystorePath", DEFAULT_KEYSTOTE_PATH },
                { "CAStorePath", DEFAULT_CASTORE_PATH },
                { "JarsClassPath", DEFAULT_JARS_CLASS_PATH },
                { "JvmOptions", DEFAULT_JVM_OPTIONS },
                { "UseCSPToSignData", true },
                { "UseCSPToVerifyData", true }
            };
        }
    }
}
