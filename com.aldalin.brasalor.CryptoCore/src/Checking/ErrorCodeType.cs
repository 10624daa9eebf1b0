namespace com.aldalin.brasalor.CryptoCore.Checking
{
    /// <summary>
    /// Коды ошибок проверки сертификата (см. MessageCodesRepository)
    /// </summary>
    public static class ErrorCodeType
    {
        public const int CertificateValidityPeriodExpired = MessageCodesRepository.CertificateExparationTimeNotValid;

        public const int CertificateRevoked = MessageCodesRepository.CertificateRevocated;
    }
}
