/*
 * Holds the certificate, check time, acceptable message codes and crypto provider that
 * certificate-chain checks share. It also offers four check methods, each of which returns an OK
 * result here. Use and AccordingTo return the same instance, so configuration can be chained
 * before Validate. Derived validators override Validate and the checks.
 */
using System.Security.Cryptography.X509Certificates;
using System;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Providers;

namespace com.aldalin.brasalor.CryptoCore.Checking.Validators
{
    public class CertificateChainValidator
    {
        protected X509Certificate2 Certificate { get; set; }

        protected DateTime DateTimeContext { get; set; }

        /// <summary>
        /// Passed to MessageCodesRepository by the DoesNeed helpers; it stays null until
        /// AccordingTo is called.
        /// </summary>
        protected int[] AcceptableMessageCodes { get; set; }

        protected ICryptoProvider CryptoProvider { get; set; }

        public CertificateChainValidator Use(ICryptoProvider cryptoProvider)
        {
            CryptoProvider = cryptoProvider;
            return this;
        }

        public CertificateChainValidator AccordingTo(int[] acceptableCodes)
        {
            AcceptableMessageCodes = acceptableCodes;
            return this;
        }

        /// <summary>
        /// Only records the certificate and time; overrides call this first so the checks can read
        /// them.
        /// </summary>
        public virtual void Validate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            Certificate = certificate;
            DateTimeContext = dateTimeContext;
        }

        /// <summary>
        /// Base behaviour accepts unconditionally, as do the three checks below.
        /// </summary>
        public virtual  ItemCheckingResult CheckIssuerValid()
        {
            return new ItemCheckingResult("OK");
        }

        public virtual ItemCheckingResult CheckRevocationValid()
        {
            return new ItemCheckingResult("OK");
        }

        public virtual ItemCheckingResult CheckExpirationValid()
        {
            return new ItemCheckingResult("OK");
        }

        public virtual ItemCheckingResult CheckAuthorityValid()
        {
            return new ItemCheckingResult("OK");
        }

        /// <summary>
        /// Each helper asks the repository whether the matching check is enabled by the acceptable
        /// codes, so overrides can skip unwanted checks.
        /// </summary>
        protected bool DoesNeedCheckRevocation()
        {
            return MessageCodesRepository.DoesCheckRevocation(AcceptableMessageCodes);
        }

        protected bool DoesNeedCheckExpiration()
        {
            return MessageCodesRepository.DoesCheckExpirationValid(AcceptableMessageCodes);
        }

        protected bool DoesNeedCheckIssuer()
        {
            return MessageCodesRepository.DoesCheckIssuerValid(AcceptableMessageCodes);
        }

        protected bool DoesNeedCheckAuthority()
        {
            return MessageCodesRepository.DoesCheckAuthorityValid(AcceptableMessageCodes);
        }
    }
}
