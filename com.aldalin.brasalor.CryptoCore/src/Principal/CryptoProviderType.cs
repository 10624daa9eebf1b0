/*
 * Names the supported provider kinds as string constants and offers one static test per kind that
 * compares a given name with a constant, ignoring case. Every test goes through one private
 * comparison that returns false for a null name, so callers can pass a raw configured value
 * without checking it for null first.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal
{
    public class CryptoProviderType
    {
        public const string OpenSSL = "OpenSSL";

        public const string OpenSSLJCE = "OpenSSLJCE";

        public const string VipNet = "VipNet";

        public const string VipNetJCE = "VipNetJCE";

        public const string CryptoPro = "CryptoPro";

        public const string CryptoProJCE = "CryptoProJCE";

        public const string Tumar = "Tumar";

        public const string TumarJCE = "TumarJCE";

        public const string DosTekCloud = "DosTekCloud";

        public const string Kalkan = "Kalkan";

        public const string KalkanJCE = "KalkanJCE";

        public static bool IsCryptoProviderVipNet(string provider)
        { 
            return  IsCryptoProviderEqualsTo(VipNet, provider);
        }

        public static bool IsCryptoProviderOpenSSL(string provider)
        {
            return IsCryptoProviderEqualsTo(OpenSSL, provider);
        }

        public static bool IsCryptoProviderVipNetJCE(string provider)
        {
            return IsCryptoProviderEqualsTo(VipNetJCE, provider);
        }

        public static bool IsCryptoProviderOpenSSLJCE(string provider)
        {
            return IsCryptoProviderEqualsTo(OpenSSLJCE, provider);
        }

        /// <summary>
        /// True only for OpenSSLJCE, VipNetJCE and KalkanJCE, in any letter case. CryptoProJCE and
        /// TumarJCE are not accepted by this test.
        /// </summary>
        public static bool IsCryptoProviderJCE(string provider)
        {
            return IsCryptoProviderEqualsTo(OpenSSLJCE, provider) || IsCryptoProviderEqualsTo(VipNetJCE, provider) || IsCryptoProviderEqualsTo(KalkanJCE, provider);
         }
        

        /// <summary>
        /// The comparison is ordinal and ignores case, so "VIPNET" matches VipNet, but a name with
        /// extra spaces does not. The null check comes first because calling Equals on null would
        /// throw.
        /// </summary>
        private static bool IsCryptoProviderEqualsTo(string providerType, string specifiedType)
        {
            if (specifiedType.IsNotNull())
            {
                return specifiedType.Equals(providerType, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return false;
            }
        }


        public static bool IsCryptoProviderDosTekCloud(string provider)
        {
            return IsCryptoProviderEqualsTo(DosTekCloud, provider);
        }

        public static bool IsCryptoProviderKalkan(string provider)
        {
            return IsCryptoProviderEqualsTo(Kalkan, provider);
        }

        public static bool IsCryptoProviderKalkanJCE(string provider)
        {
            return IsCryptoProviderEqualsTo(KalkanJCE, provider);
        }
    }
}
