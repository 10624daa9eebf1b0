/*
 * Contract exposing a provider name and a minimum-version installation check.
 */
namespace com.aldalin.brasalor.CryptoCore.Principal
{
    public interface IProviderInstallation
    {
        string ProviderName { get; }
        bool CheckInstallation(string minVersion);
    }
}
