/*
 * Reads a key value and an embedded signing certificate from an XML string with a CryptoKey root,
 * using XPath lookups through GetNodeInnerText.
 */
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
    public static class KeyExtensions
    {
        public static string GetKeyValue(this string source)
        {
            return source.GetNodeInnerText("/CryptoKey/Key");
        }

        public static X509Certificate2 GetCertificate(this string source)
        {
            var nodeInnerText = source
                .GetNodeInnerText("/CryptoKey/ds:Signature/ds:KeyInfo/ds:X509Data/ds:X509Certificate");
            // A missing certificate node gives null here, and FromBase64String then throws
            // ArgumentNullException.
            var certificateBytes = System.Convert.FromBase64String(nodeInnerText);
            return new X509Certificate2(certificateBytes);
        }
    }
}
