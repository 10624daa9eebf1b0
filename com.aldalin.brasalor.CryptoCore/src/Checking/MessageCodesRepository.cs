/*
 * Defines the numeric codes a certificate validation can report, grouped in tens by area. Its
 * helpers take a caller's list of acceptable codes and decide which checks still need to run.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public class MessageCodesRepository
    {
        /// <summary>
        /// Zero means no error, and CertificateValidationResult treats only this code as valid.
        /// </summary>
        public const int EmptyMessage = 0;
        public const int CSPInicializationFailed = 10;
        public const int XMLVerificationFailed = 11;
        public const int RootCertificateNotFound = 20;
        public const int CertificateSignatureNotValid = 21;
        public const int CertificatePublicKeyIsNotGOST34310 = 30;
        public const int CertificateUsageHasNotDigitalSignature = 31;
        public const int CertificateExparationTimeNotValid = 40;
        public const int CertificateRevocated = 50;
        public const int CertificateRevocationUnknown = 51;
        public const int CertificateOfflineRevocation = 52;
        public const int X509ChainBuildFailed = 60;

        /// <summary>
        /// True only when all three revocation codes, 50, 51 and 52, pass NotIn against the
        /// acceptable list.
        /// </summary>
        public static bool DoesCheckRevocation(int[] acceptableCodes)
        {
            return CertificateRevocated.NotIn(acceptableCodes) && CertificateRevocationUnknown.NotIn(acceptableCodes) && CertificateOfflineRevocation.NotIn(acceptableCodes);
        }

        public static bool DoesCheckIssuerValid(int[] acceptableCodes)
        {
            return RootCertificateNotFound.NotIn(acceptableCodes) && CertificateSignatureNotValid.NotIn(acceptableCodes);
        }

        public static bool DoesCheckExpirationValid(int[] acceptableCodes)
        {
            return CertificateExparationTimeNotValid.NotIn(acceptableCodes);
        }

        /// <summary>
        /// Only code 31 is consulted here; code 30 is not tested by any helper in this class.
        /// </summary>
        public static bool DoesCheckAuthorityValid(int[] acceptableCodes)
        {
            return CertificateUsageHasNotDigitalSignature.NotIn(acceptableCodes);
        }
    }
}
