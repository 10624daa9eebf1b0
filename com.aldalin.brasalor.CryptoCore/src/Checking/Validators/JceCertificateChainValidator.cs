/*
 * Validates certificates for the factory's GOST cases under the VipNetJCE and KalkanJCE provider
 * names. Validate stores the provider's own verification result. The four Check methods then turn
 * that result, a CRL lookup, the validity period and the key usage into OK, WARNING or FAILED
 * items. Each check returns OK without work when its DoesNeedCheck method says it is not needed.
 */
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;

namespace com.aldalin.brasalor.CryptoCore.Checking.Validators
{
    public class JceCertificateChainValidator : CertificateChainValidator
    {
        private CertificateValidationResult ValidationResult { get; set; }

        public override void Validate(X509Certificate2 certificate, System.DateTime dateTimeContext)
        {
            base.Validate(certificate, dateTimeContext);
            // Validate must run before CheckIssuerValid, which reads this stored result.
            ValidationResult = CryptoProvider.VerifyCertificate(certificate, dateTimeContext);
        }

        public override ItemCheckingResult CheckIssuerValid()
        {
            if(DoesNeedCheckIssuer()) {
                // Only two provider error codes matter here: a missing trusted root gives a
                // WARNING and an invalid certificate signature gives FAILED; any other code passes
                // as OK.
                if(ValidationResult.ErrorCode == MessageCodesRepository.RootCertificateNotFound)
                {
                    return new ItemCheckingResult(StatusCodes.WARNING, MessageCodesRepository.RootCertificateNotFound, "Не смогли найти доверенного корневого сертификата");
                }
                if(ValidationResult.ErrorCode == MessageCodesRepository.CertificateSignatureNotValid)
                {
                    return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CertificateSignatureNotValid, "Подпись сертификата признана не валидной");
                }
            }
            return new ItemCheckingResult(StatusCodes.OK);
        }

        public override ItemCheckingResult CheckRevocationValid()
        {
            if (DoesNeedCheckRevocation() == false)
            {
                return new ItemCheckingResult(StatusCodes.OK);
            }
            // Revocation comes from the distribution point lists through RevocationHelper, not
            // from the provider's stored result, so this call may download files.
            var revocationStatus = new RevocationHelper(Certificate).CheckCertificateRevocation();
            if (revocationStatus == X509ChainStatusFlags.NoError)
            {
                return new ItemCheckingResult(StatusCodes.OK);
            }
            if (revocationStatus == X509ChainStatusFlags.Revoked)
            {
                return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CertificateRevocated, "На момент подписания документа сертификат был отозван");
            }
            // Any other status, mainly RevocationStatusUnknown when no list could be used, becomes
            // a WARNING with code 51.
            return new ItemCheckingResult(StatusCodes.WARNING, MessageCodesRepository.CertificateRevocationUnknown, "Не смогли произвести проверку отзыва для сертификата");
        }

        public override ItemCheckingResult CheckExpirationValid()
        {
            if (DoesNeedCheckExpiration())
            {
                // Both bounds are inclusive: a DateTimeContext exactly equal to NotBefore or
                // NotAfter passes.
                if (DateTimeContext < Certificate.NotBefore || DateTimeContext > Certificate.NotAfter)
                {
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
                // Key usage is the only authority criterion in this validator; extended key usage
                // is not looked at.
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
