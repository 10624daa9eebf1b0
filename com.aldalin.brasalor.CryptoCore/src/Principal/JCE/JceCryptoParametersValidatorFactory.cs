/*
 * Picks the parameters validator for the configured JCE provider type by testing OpenSSL, then
 * VipNet, then Kalkan, and returns the first match. Any other provider type yields null, which
 * JceCryptoParametersValidator treats as nothing further to check.
 */
using com.aldalin.brasalor.CryptoCore.Principal.Kalkan;
using com.aldalin.brasalor.CryptoCore.Principal.OpenSSL;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public class JceCryptoParametersValidatorFactory
    {
        public static ICryptoParametersValidator GetJceValidator(CryptoParameters parameters)
        {
            if (CryptoProviderType.IsCryptoProviderOpenSSLJCE(parameters.Provider))
            {
                return new OpenSSLCryptoParametersValidator();
            }

            if (CryptoProviderType.IsCryptoProviderVipNetJCE(parameters.Provider))
            {
                return new VipNetJceCryptoParametersValidator();
            }

            if (CryptoProviderType.IsCryptoProviderKalkanJCE(parameters.Provider))
            {
                return new KalkanCryptoParametersValidator();
            }

            return null;
        }
    }
}
