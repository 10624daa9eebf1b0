namespace com.aldalin.brasalor.CryptoCore.Principal
{
    /// <summary>
    /// Provides cryptoservices parameters validation rules
    /// </summary>
    public interface ICryptoParametersValidator
    {
        /// <summary>
        /// Validates cryptoservice parameters
        /// </summary>
        /// <param name="parameters">Cryptoservice parameters that should be validated</param>
        void Validate(CryptoParameters parameters);
    }
}
