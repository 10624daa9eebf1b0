/*
 * Chooses the certificate chain validator for a certificate. The configured provider name matters
 * only when the certificate uses a GOST signature algorithm. Every other case, including non-GOST
 * certificates and provider names that match no case or are null, falls through to the RSA
 * validator.
 */
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Checking.Validators;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.CryptoCore.Principal;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public class CertificateChainValidatorFactory
    {
        private CryptoParameters Parameters { get; set; }

        public CertificateChainValidatorFactory(CryptoParameters parameters)
        {
            Parameters = parameters;
        }

        public CertificateChainValidator GetValidatorFor(X509Certificate2 certificate)
        {
            if (certificate.IsGostSignatureAlgorithm())
            {
                // Provider names are matched as exact, case-sensitive strings.
                switch (Parameters.Provider)
                {
                    case "VipNetJCE":
                    case "KalkanJCE":
                        return new JceCertificateChainValidator();
                    case "Kalkan":
                        return new KalkanCertificateChainValidator();
                }
            }
            return new RsaCertificateChainValidator();
        }
    }
}
