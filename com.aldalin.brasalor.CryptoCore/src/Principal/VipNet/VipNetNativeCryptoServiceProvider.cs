namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet
{
    /// <summary>
    /// Нативный криптопровайдер VipNet (ГОСТ Р 34.10-2001 / 34.11-94) через CryptoAPI
    /// </summary>
    public class VipNetNativeCryptoServiceProvider : NativeCryptoServiceProvider
    {
        /// <summary>
        /// Тип провайдера ГОСТ Р 34.10-2001; используется провайдер этого типа по умолчанию
        /// </summary>
        public const int ProviderType = 75;

        public VipNetNativeCryptoServiceProvider(string containerName, string containerPassword, bool useMachineKeyStore)
            : base(null, ProviderType, containerName, containerPassword, useMachineKeyStore)
        {
        }
    }
}
