/*
 * Signs an XML string: each call builds a new CryptoProvider, initialises it with parameters from
 * CryptoProviderParametersProvider and returns the result of SignXml.
 */
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Providers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Менеджер процессов подписания.
    /// </summary>
    public static class CryptoProviderManager
    {
        public static string Sign(string sourceXml)
        {
            var crypto = new CryptoProvider();
            // Init has to run before signing, and SignXml is called on whatever Init returns, so
            // nothing from one call is reused by the next.
            return crypto.Init(new FRCore.Classes.Fiscalization.Providers.CryptoProviderParametersProvider().GetCryptoParameters()).SignXml(sourceXml);
        }
    }
}
