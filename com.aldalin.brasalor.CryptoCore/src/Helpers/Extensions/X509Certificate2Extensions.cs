/*
 * Formats and extracts certificate fields, returning "" or null rather than failing on a null
 * certificate, a missing extension or unparsable bytes.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Collections.Generic;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
    public static class X509Certificate2Extensions
    {
        public static string SerialNumberFormatted(this X509Certificate2 source)
        {
            // Splits the hex serial into two-character pairs, each preceded by a space: "0A1B2C"
            // becomes " 0A 1B 2C".
            return source.IsNull() ? "" : Enumerable.Range(0, source.SerialNumber.Length / 2)
                    .Select(i => source.SerialNumber.Substring(i * 2, 2))
                    .Aggregate("", (s, s1) => s + " " + s1);
        }

        public static string GetSignatureAlgorithm(this X509Certificate2 source)
        {
            // Falls back to the dotted OID value when no friendly name is known.
            return source.IsNull() ? "" : (source.SignatureAlgorithm.FriendlyName ?? source.SignatureAlgorithm.Value);
        }

        public static string ExtractSubjectKeyIdentifier(this X509Certificate2 source)
        {
            if (source.IsNull())
            {
                return "";
            }
            var skiExtension = source.Extensions.FindFirst<X509SubjectKeyIdentifierExtension>();
            return skiExtension.IsNotNull() ? skiExtension.SubjectKeyIdentifier : "";
        }

        public static X509KeyUsageFlags[] ExtractKeyUsages(this X509Certificate2 source)
        {
            var keyUsageExtension = source.Extensions.FindExtension<X509KeyUsageExtension>();
            var result = new List<X509KeyUsageFlags>();

            if (keyUsageExtension.IsNotNull())
            {
                // Tests each defined flag except None, in Enum.GetValues order, which is sorted by
                // value. For example, DigitalSignature plus KeyEncipherment returns
                // [KeyEncipherment, DigitalSignature].
                result.AddRange(Enum.GetValues(typeof(X509KeyUsageFlags)).Cast<X509KeyUsageFlags>()
                    .Where(keyUsageFlag => keyUsageFlag != X509KeyUsageFlags.None && keyUsageExtension.KeyUsages.HasFlag(keyUsageFlag)));
            }

            return result.ToArray();
        }

        public static T FindExtension<T>(this X509ExtensionCollection source) where T : X509Extension
        {
            return source.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Empty input returns null before any parsing is tried, and any parse exception also
        /// yields null.
        /// </summary>
        public static X509Certificate2 AsX509Certificate(this byte[] source)
        {
            if (source.IsEmpty())
            {
                return null;
            }
            try
            {
                return new X509Certificate2(source);
            }
            catch
            {
                return null;
            }
        }

        public static bool IsX509Certificate(this byte[] source)
        {
            return source.AsX509Certificate() != null;
        }
    }
}
