/*
 * Validates certificates for the Kalkan provider and relies on the provider's own verification
 * result rather than on downloaded revocation lists. Validate stores that result. Revocation fails
 * only when the provider reported code 50, and the issuer check always passes. Expiration and key
 * usage are checked locally, the same way as in the JCE validator.
 */
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;

namespace com.aldalin.brasalor.CryptoCore.Checking.Validators
{
    public class KalkanCertificateChainValidator : CertificateChainValidator
    {
        private CertificateValidationResult validationResult;

        public override void Validate(X509Certificate2 certificate, System.DateTime dateTimeContext)
        {
            base.Validate(certificate, dateTimeContext);
            // The Certificate property is read only after base.Validate, so the base call must
            // stay first.
            validationResult = CryptoProvider.VerifyCertificate(Certificate, dateTimeContext);
        }

        public override ItemCheckingResult CheckIssuerValid()
        {
            // For this provider, issuer trust is never reported as failing, and any issuer error
            // in the stored result is ignored.
            return new ItemCheckingResult(StatusCodes.OK);
        }

        public override ItemCheckingResult CheckRevocationValid()
        {
            if (DoesNeedCheckRevocation())
            {
                // Every other provider error code, including an unknown revocation status, yields
                // OK here.
                if(validationResult.ErrorCode == MessageCodesRepository.CertificateRevocated)
                    return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CertificateRevocated, "На момент подписания документа сертификат был отозван");
            }
            return new ItemCheckingResult(StatusCodes.OK);
        }

        public override ItemCheckingResult CheckExpirationValid()
        {
            if(DoesNeedCheckExpiration()) {
                // Both bounds are inclusive: a DateTimeContext exactly at NotBefore or NotAfter
                // passes.
                if(DateTimeContext < Certificate.NotBefore || DateTimeContext > Certificate.NotAfter) {
                    return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CertificateExparationTimeNotValid, 
                        "На момент подписания документа срок действия сертификата истек или не наступил");
                }
            }
            return new ItemCheckingResult(StatusCodes.OK);
        }

        public override ItemCheckingResult CheckAuthorityValid()
        {
            if (DoesNeedCheckAuthority())
            {
                if (Certificate.DoesNotHasUsageFlag(X509KeyUsageFlags.DigitalSignature))
                {
                    return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CertificateUsageHasNotDigitalSignature,
                                "Сертификат не предназначено для подписи");
                }
            }
            return new ItemCheckingResult(StatusCodes.OK);
        }
    }
}
