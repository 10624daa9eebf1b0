/*
 * Builds a provider from the Provider name in the given parameters. It tests the name against each
 * known kind in a fixed order and returns a new, not yet initialized object of the matching class,
 * or null when no test matches.
 */
using com.aldalin.brasalor.CryptoCore.Principal;

namespace com.aldalin.brasalor.CryptoCore.Providers
{
    class CryptoProviderFactory
    {
        private CryptoParameters CryptoParameters { get; set; }

        public CryptoProviderFactory(CryptoParameters parameters)
        {
            CryptoParameters = parameters;
        }

        public ICryptoServiceProvider CreateInstance()
        {
            // The JCE test runs first and covers three names, all served by one class. The default
            // KalkanJCE therefore lands here, while plain Kalkan goes to its own branch below.
            if (CryptoProviderType.IsCryptoProviderJCE(CryptoParameters.Provider))
            {
                return CreateJCE();
            }
            if (CryptoProviderType.IsCryptoProviderOpenSSL(CryptoParameters.Provider))
            {
                return CreateOpenSSL();
            }
            if(CryptoProviderType.IsCryptoProviderVipNet(CryptoParameters.Provider))
            {
                return CreateVipNet();
            }
            if (CryptoProviderType.IsCryptoProviderDosTekCloud(CryptoParameters.Provider))
            {
                return CreateDosTekCloud();
            }
            if (CryptoProviderType.IsCryptoProviderKalkan(CryptoParameters.Provider))
            {
                return CreateKalkan();
            }
            // Reached for a null or empty name, and for names such as CryptoPro, Tumar,
            // CryptoProJCE or TumarJCE, which no test above accepts.
            return null;
        }

        private ICryptoServiceProvider CreateDosTekCloud()
        {
            return new Principal.DosTekCloud.DosTekCloudCryptoServiceProvider();
        }

        private ICryptoServiceProvider CreateJCE() 
        {
            return new Principal.JCE.JceCryptoServiceProvider();
        }

        private ICryptoServiceProvider CreateOpenSSL()
        {
            return new Principal.OpenSSL.OpenSslCryptoServiceProvider();
        }

        private ICryptoServiceProvider CreateVipNet()
        {
            return new Principal.VipNet.VipNetCryptoServiceProvider();
        }

        private ICryptoServiceProvider CreateKalkan()
        {
            return new Principal.Kalkan.KalkanCryptoServiceProvider();
        }
     }
}
