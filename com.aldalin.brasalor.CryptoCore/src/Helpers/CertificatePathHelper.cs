/*
 * Builds the default key's file path from the keystore folder and the key UID, preferring an
 * existing .p12 file over a .pfx one and returning an empty string when neither file exists.
 */
using System.IO;
using com.aldalin.brasalor.CryptoCore.Principal;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
    public class CertificatePathHelper
    {
        public string GetCertificatePath(CryptoParameters parameters)
        {
            var result = Path.Combine(parameters.KeystorePath, parameters.DefaultKeyUID);

            if (File.Exists(result + ".p12"))
            {
                return result + ".p12";
            }

            if (File.Exists(result + ".pfx"))
            {
                return result + ".pfx";
            }

            return "";
        }
    }
}
