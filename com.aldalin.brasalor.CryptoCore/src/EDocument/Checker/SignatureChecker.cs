/*
 * Checks a signed container in two independent parts: the document signature through the crypto
 * provider, and the signing certificate through a validator that CertificateChainValidatorFactory
 * chooses. Check runs the signature check first, then extracts the certificate and signing time
 * and copies the four certificate outcomes into one SignatureCheckingResult. Exceptions are caught
 * only inside the signature check, where they become FAILED items.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Checking.Validators;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.CryptoCore.XmlContainers;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    /// <summary>
    /// Creates instance of class which can check signature of document;
    /// </summary>
    public class SignatureChecker
    {

        /// <summary>
        /// The same provider is handed to the validator and supplies the Parameters that the
        /// factory uses to choose one.
        /// </summary>
        private readonly ICryptoProvider cryptoProvider;

        public SignatureChecker(ICryptoProvider provider)
        {
            cryptoProvider = provider;
        }

        public SignatureCheckingResult Check(ISignedDocument signedContainer, int[] acceptableCodes)
        {
            var checkingResult = new SignatureCheckingResult
                                     {
                                         SignatureValid = CheckSignatureValid(signedContainer)
                                     };

            var certificate = signedContainer.ExtractSignatureCertificate();
            var dateTimeContext = signedContainer.GetSignatureDateTimeContext();
            // When the container holds no signing time, the certificate is judged at the current
            // local time.
            var certificateCheckingResult = CheckCertificateValid(certificate, dateTimeContext ?? DateTime.Now, acceptableCodes);

            checkingResult.CertificateIssuerValid = certificateCheckingResult.IssuerValid;
            checkingResult.CertificateAuthorityValid = certificateCheckingResult.AuthorityValid;
            checkingResult.CertificateExpirationValid = certificateCheckingResult.ExpirationValid;
            checkingResult.CertificateRevocationValid = certificateCheckingResult.RevocationValid;

            return checkingResult;
        }

        private ItemCheckingResult CheckSignatureValid(ISignedDocument container)
        {
            if(cryptoProvider.IsInstalled() == false)
            {
                return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CSPInicializationFailed,
                               "Не удалось проверить подпись документа.\r\nВозможно, необходимый криптопровайдер отсутствует в системе");
            }
            try
            {
                // JSON originals are checked with VerifyData against the original document and the
                // extracted certificate; everything else goes through VerifyXml on the signed
                // document alone.
                if (container.GetOriginalDocument().IsJsonObject())
                {
                    return cryptoProvider.VerifyData(container.GetSignedDocument(), container.GetOriginalDocument(), container.ExtractSignatureCertificate())
                        ? new ItemCheckingResult(StatusCodes.OK)
                        : new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.XMLVerificationFailed, "Подпись документа признана не валидной");
                }
                return cryptoProvider.VerifyXml(container.GetSignedDocument())
                           ? new ItemCheckingResult(StatusCodes.OK)
                           : new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.XMLVerificationFailed, "Подпись документа признана не валидной");
            }
            catch (Exception e)
            {
                Log.Error(e);
                // One specific COM error code is reported as a provider initialization failure;
                // every other exception is logged and falls through to the generic
                // invalid-signature result below.
                if (e is COMException && ((COMException) e).ErrorCode == -2147418113)
                {
                    return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.CSPInicializationFailed,
                               "Не удалось проверить подпись документа.\r\nВозможно, установлена неверная версия криптопровайдера");
                }
            }
            return new ItemCheckingResult(StatusCodes.FAILED, MessageCodesRepository.XMLVerificationFailed, "Подпись документа признана не валидной");
        }

        private CertificateCheckingResult CheckCertificateValid(X509Certificate2 certificate, DateTime dateTimeContext, int[] acceptableCodes)
        {
            // With verify data mode off, all four certificate checks report OK without any
            // validation, and all four share one template instance.
            if (cryptoProvider.IsVerifyDataModeOn() == false)
            {
                return new CertificateCheckingResult
                           {
                               AuthorityValid = ItemCheckingResultTemplates.X509ChainBuildSuccess,
                               ExpirationValid = ItemCheckingResultTemplates.X509ChainBuildSuccess,
                               IssuerValid = ItemCheckingResultTemplates.X509ChainBuildSuccess,
                               RevocationValid = ItemCheckingResultTemplates.X509ChainBuildSuccess
                           };
            }

            var validator = new CertificateChainValidatorFactory(cryptoProvider.Parameters).GetValidatorFor(certificate);
            if (validator != null)
            {
                // The provider and acceptable codes reach the validator through this chain.
                // Validate runs before the Check calls because they read the state it stores.
                validator.Use(cryptoProvider).AccordingTo(acceptableCodes).Validate(certificate, dateTimeContext);
                // The initializer fixes the evaluation order: authority, expiration, issuer, then
                // revocation, which in the JCE validator may download revocation lists.
                return new CertificateCheckingResult
                {
                    AuthorityValid = validator.CheckAuthorityValid(),
                    ExpirationValid = validator.CheckExpirationValid(),
                    IssuerValid = validator.CheckIssuerValid(),
                    RevocationValid = validator.CheckRevocationValid()
                };
            }
            // Without a validator, all four checks report the chain build failure template with
            // code 60.
            return new CertificateCheckingResult
            {
                AuthorityValid = ItemCheckingResultTemplates.X509ChainBuildFailed,
                ExpirationValid = ItemCheckingResultTemplates.X509ChainBuildFailed,
                IssuerValid = ItemCheckingResultTemplates.X509ChainBuildFailed,
                RevocationValid = ItemCheckingResultTemplates.X509ChainBuildFailed
            };
        }

    }
}
