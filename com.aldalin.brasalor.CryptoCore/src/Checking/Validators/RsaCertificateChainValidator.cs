/*
 * Builds a chain for the certificate with the platform X509Chain, using a policy derived from the
 * acceptable codes. It keeps the chain's elements and the first element's statuses. The overridden
 * checks read that stored state, so AccordingTo must come before Validate, and Validate before any
 * check. A check returns OK unless its test is enabled and finds a problem; it then returns
 * WARNING or FAILED with a numeric code and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.Commons.Helpers.Objects;
 using com.aldalin.brasalor.Commons.Helpers.Collections;

namespace com.aldalin.brasalor.CryptoCore.Checking.Validators
{
    public class RsaCertificateChainValidator : CertificateChainValidator
    {
        /// <summary>
        /// Statuses of the first chain element, which X509Chain places as the certificate itself;
        /// empty when the chain has no elements.
        /// </summary>
        private List<X509ChainStatus> ChainStatuses { get; set; }
        private List<X509ChainElement> ChainElements { get; set; }

        public override void Validate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            base.Validate(certificate, dateTimeContext);
            // Revocation is fetched online for the whole chain only when revocation checking is
            // enabled, and time-validity errors are ignored when expiration is not checked.
            // VerificationTime evaluates the chain at the supplied moment rather than now, and
            // online fetches may wait up to 120 seconds.
            using (var chain = new X509Chain
                             {
                                 ChainPolicy =
                                     {
                                         RevocationFlag = X509RevocationFlag.EntireChain,
                                         RevocationMode = MessageCodesRepository.DoesCheckRevocation(AcceptableMessageCodes) ? X509RevocationMode.Online : X509RevocationMode.NoCheck,
                                         VerificationFlags = MessageCodesRepository.DoesCheckExpirationValid(AcceptableMessageCodes) ? X509VerificationFlags.NoFlag : X509VerificationFlags.IgnoreNotTimeValid,
                                         VerificationTime = dateTimeContext,
                                         UrlRetrievalTimeout = TimeSpan.FromSeconds(120)
                                     }
                             })
            {
                // The boolean result of Build is not used; outcomes are read from the elements'
                // statuses instead.
                chain.Build(Certificate);
                ChainElements = chain.ChainElements.ToList();
                ChainStatuses = chain.ChainElements.IsNotEmpty() ? ChainElements.First().Statuses() : new List<X509ChainStatus>();
            }
        }

        public override ItemCheckingResult CheckIssuerValid()
        {
            if (DoesNeedCheckIssuer())
            {
                // A chain of one element holds only the certificate itself, so this warns with
                // code 20 before the signature status is looked at.
                if (ChainElements.DoesNotHasMoreThan(1))
                {
                    return new ItemCheckingResult("WARNING", 20, "Не смогли найти доверенного корневого сертификата");
                }
                if (ChainStatuses.Contains(X509ChainStatusFlags.NotSignatureValid))
                {
                    return new ItemCheckingResult("FAILED", 21, "Подпись сертификата признана не валидной");
                }
            }
            return new ItemCheckingResult("OK");
        }

        public override ItemCheckingResult CheckRevocationValid()
        {
            if (DoesNeedCheckRevocation())
            {
                // Reads the first element again, so it needs Validate to have produced at least
                // one element.
                var statuses = ChainElements.First().Statuses();
                if (statuses.Contains(X509ChainStatusFlags.Revoked))
                {
                    return new ItemCheckingResult("FAILED", 50, "На момент подписания документа сертификат был отозван");
                }
                // When the chain gave no usable revocation status, RevocationHelper checks the
                // certificate directly. Only NoError or Revoked end the method here; any other
                // result falls through to the tests below, and with empty statuses that yields OK.
                if (statuses.IsEmpty() || statuses.IsRevocationStatusUndefined())
                {
                    var subject = ChainElements.First().Certificate;
                    var revocation = new RevocationHelper(subject).CheckCertificateRevocation();
                    if (revocation == X509ChainStatusFlags.NoError)
                    {
                        return new ItemCheckingResult("OK");
                    }
                    if (revocation == X509ChainStatusFlags.Revoked)
                    {
                        return new ItemCheckingResult("FAILED", 50, "На момент подписания документа сертификат был отозван");
                    }
                }
                // Unknown is tested before offline, so a status carrying both reports code 51.
                if (statuses.Contains(X509ChainStatusFlags.RevocationStatusUnknown))
                {
                    return new ItemCheckingResult("WARNING", 51, "Не смогли произвести проверку отзыва для сертификата");
                }
                if (statuses.Contains(X509ChainStatusFlags.OfflineRevocation))
                {
                    return new ItemCheckingResult("WARNING", 52, "Сервер отзыва сертификатов недоступен.\r\nПроверка сертификата произведена на основании локальной копии");
                }
            }
            return new ItemCheckingResult("OK");
        }

        public override ItemCheckingResult CheckExpirationValid()
        {
            if (DoesNeedCheckExpiration())
            {
                // Code 40 covers a certificate that is either expired or not yet valid at the
                // given time.
                if (ChainStatuses.Contains(X509ChainStatusFlags.NotTimeValid))
                {
                    return new ItemCheckingResult("FAILED", 40, "На момент подписания документа срок действия сертификата истек или не наступил");
                }
            }
            return new ItemCheckingResult("OK");
        }

        public override ItemCheckingResult CheckAuthorityValid()
        {
            if (DoesNeedCheckAuthority())
            {
                // Tests the key usage of the certificate itself, not of the chain, for the
                // DigitalSignature bit.
                if (Certificate.DoesNotHasUsageFlag(X509KeyUsageFlags.DigitalSignature))
                {
                    return new ItemCheckingResult("FAILED", 31, "Сертификат не предназначено для подписи");
                }
            }
            return new ItemCheckingResult("OK");
        }
    }
}
