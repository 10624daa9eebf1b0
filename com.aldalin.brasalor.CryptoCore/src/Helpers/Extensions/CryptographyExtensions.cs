/*
 * Reads fields from X.509 certificates and chain results: names, chain statuses, key usage flags,
 * signature algorithm family, and CRL distribution point URLs through BouncyCastle. Several
 * methods accept a null certificate and return null or false. The byte-array converters turn parse
 * failures into null or false instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Checking;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
    public static class CryptographyExtensions
    {
        public static string GetSubjectInfo(this X509Certificate2 source, X509NameType infoType)
        {
            // A null certificate gives null; the false argument selects the subject name, while
            // GetIssuerInfo passes true for the issuer.
            return source == null ? null : source.GetNameInfo(infoType, false);
        }

        public static string GetIssuerInfo(this X509Certificate2 source, X509NameType infoType)
        {
            return source == null ? null : source.GetNameInfo(infoType, true);
        }

        public static List<X509ChainElement> ToList(this X509ChainElementCollection source)
        {
            return source.Cast<X509ChainElement>().ToList();
        }

        public static List<X509ChainStatus> Statuses(this X509ChainElement source)
        {
            return source.ChainElementStatus.ToList();
        }

        /// <summary>
        /// Matches only on exact equality of the flag value. Because the argument is a flag rather
        /// than an X509ChainStatus, calls such as list.Contains(flag) bind to this extension and
        /// not to List.Contains.
        /// </summary>
        public static bool Contains(this List<X509ChainStatus> source, X509ChainStatusFlags statusFlag)
        {
            return source.Any(x => x.Status == statusFlag);
        }

        public static bool Equal(this System.Security.Cryptography.Oid source, string value)
        {
            return source.Value.Equals(value);
        }

        public static bool DoesNotEqual(this System.Security.Cryptography.Oid source, string value)
        {
            return !source.Equal(value);
        }

        public static T FindFirst<T>(this X509ExtensionCollection source) where T : X509Extension
        {
            return  source.OfType<T>().FirstOrDefault();
        }

        public static bool HasUsageFlag(this X509Certificate2 source, X509KeyUsageFlags flag)
        {
            var extension = source.Extensions.FindFirst<X509KeyUsageExtension>();
            // Without a key usage extension the result is false; with one, every bit of flag must
            // be set, so a combined flag needs all of its parts.
            return extension != null && extension.KeyUsages.HasFlag(flag);
        }

        public static bool DoesNotHasUsageFlag(this X509Certificate2 source, X509KeyUsageFlags flag)
        {
            return !source.HasUsageFlag(flag);
        }

        /// <summary>
        /// Any parse exception yields null, so callers must check for null instead of catching.
        /// </summary>
        public static X509Certificate2 ToX509Certificate2(this byte[] source)
        {
            try
            {
                return new X509Certificate2(source);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool IsNotX509Certificate2(this byte[] source)
        {
            return !source.IsX509Certificate2();
        }

        public static bool IsX509Certificate2(this byte[] source)
        {
            try
            {
                var cert = new X509Certificate2(source);
                // The parsed certificate only serves as a probe, and Reset releases its resources
                // once parsing has succeeded.
                cert.Reset();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsGostSignatureAlgorithm(this X509Certificate2 source)
        {
            return source == null ? false : GostAlgorithms.IsGostAlgorithm(source.SignatureAlgorithm);
        }

        public static string[] GetCrlDistributionPoints(this Org.BouncyCastle.X509.X509Certificate source)
        {
            // A missing CRL distribution points extension yields an empty array.
            var extension = source.CertificateStructure.TbsCertificate.Extensions.GetExtension(Org.BouncyCastle.Asn1.X509.X509Extensions.CrlDistributionPoints);
            if (extension == null)
            {
                return new string[0];
            }
            var fromExtensionValue = Org.BouncyCastle.X509.Extension.X509ExtensionUtilities.FromExtensionValue(extension.Value);
            var instance = Org.BouncyCastle.Asn1.X509.CrlDistPoint.GetInstance(fromExtensionValue);

            // Each distribution point name is rendered as text with line breaks removed. Every
            // whitespace-delimited token starting with "www" or "http", in any case, is then
            // taken, so one point may yield several URLs and a name with no such token yields
            // none.
            return (from distributionPoint in instance.GetDistributionPoints()
                    select distributionPoint.DistributionPointName.Name.ToString().Replace("\r\n", "")
                into distributionName
                    from System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(distributionName, @"(www[^ \s]+|http[^ \s]+)([\s]|$)", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                    select match.Value).ToArray();
        }

        public static bool IsRevocationStatusUndefined(this List<X509ChainStatus> source)
        {
            // True when revocation could not be settled either way: its status is unknown, or it
            // was checked offline.
            return source.Contains(X509ChainStatusFlags.RevocationStatusUnknown) || source.Contains(X509ChainStatusFlags.OfflineRevocation); 
        }

        /// <summary>
        /// Builds a pipe-separated list in a fixed order, each name followed by "|" except
        /// NonRepudiation. DigitalSignature plus NonRepudiation gives
        /// "DigitalSignature|NonRepudiation", KeyEncipherment alone gives "KeyEncipherment|", and
        /// no extension gives "".
        /// </summary>
        public static string GetKeyUsage(this X509Certificate2 certificate)
        {
            string keyUsageString = "";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.CrlSign) == true)
                keyUsageString += "CrlSign|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.DataEncipherment) == true)
                keyUsageString += "DataEncipherment|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.DecipherOnly) == true)
                keyUsageString += "DecipherOnly|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.DigitalSignature) == true)
                keyUsageString += "DigitalSignature|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.EncipherOnly) == true)
                keyUsageString += "EncipherOnly|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyAgreement) == true)
                keyUsageString += "KeyAgreement|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyCertSign) == true)
                keyUsageString += "KeyCertSign|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyEncipherment) == true)
                keyUsageString += "KeyEncipherment|";
            if (certificate.HasUsageFlag(X509KeyUsageFlags.NonRepudiation) == true)
                keyUsageString += "NonRepudiation";

            return keyUsageString;
        }
    }
}
