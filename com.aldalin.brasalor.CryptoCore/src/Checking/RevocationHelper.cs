/*
 * Decides a certificate's revocation status from the revocation lists named in its CRL
 * distribution points. Parsed lists are cached in a dictionary that every instance shares.
 * CheckCertificateRevocation walks the distribution points in order and reuses a cached list while
 * the current time lies between its ThisUpdate and NextUpdate. Otherwise it downloads and parses a
 * fresh list, which it keeps only after IsSignedByIssuer accepts it. The first usable list decides
 * the answer, and without one the status is RevocationStatusUnknown.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using Org.BouncyCastle.X509;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public class RevocationHelper
    {
        /// <summary>
        /// The dictionary is keyed by the distribution point string and shared across threads, so
        /// every read and write locks on the dictionary itself.
        /// </summary>
        private static readonly IDictionary<string, X509Crl> CrlFileRepository = new Dictionary<string, X509Crl>();
        private Org.BouncyCastle.X509.X509Certificate RevocationCheckCertificate { get; set; }
        private X509Certificate2 Certificate { get; set; }

        public RevocationHelper(X509Certificate2 certificate)
        {
            // The BouncyCastle copy supplies distribution points, the issuer name and the
            // revocation lookup, and the .NET copy is kept for building the chain.
            RevocationCheckCertificate = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certificate);
            Certificate = certificate;
        }

        public X509ChainStatusFlags CheckCertificateRevocation()
        {
            var distributionPoints = RevocationCheckCertificate.GetCrlDistributionPoints();
            if (distributionPoints.IsEmpty())
            {
                return X509ChainStatusFlags.RevocationStatusUnknown;
            }

            foreach (var distributionPoint in distributionPoints)
            {
                X509Crl crl;
                lock (CrlFileRepository)
                {
                    crl = CrlFileRepository.ContainsKey(distributionPoint) ? CrlFileRepository[distributionPoint] : null;
                }
                // Example: a list with ThisUpdate at 10:00 and NextUpdate at 22:00 is reused at
                // 12:00, while at 23:00 a fresh download is attempted; a list without NextUpdate
                // always triggers a download attempt.
                if (crl.IsNull() || crl.NextUpdate == null || DateTimeExtensions.IsBetween(System.DateTime.Now, crl.ThisUpdate.ToLocalTime(), crl.NextUpdate.Value.ToLocalTime()) == false)
                {
                    if (FileDownloader.CheckUrl(distributionPoint))
                    {
                        var crlData = FileDownloader.DownloadFile(distributionPoint);
                        if (crlData.IsNotEmpty())
                        {
                            crl = new X509CrlParser().ReadCrl(crlData);
                            // A list that fails the issuer check is neither cached nor used, and
                            // the loop moves on to the next distribution point.
                            if (IsSignedByIssuer(crl) == false)
                            {
                                continue;
                            }
                            lock (CrlFileRepository)
                            {
                                CrlFileRepository[distributionPoint] = crl;
                            }
                        }
                    }
                }
                if(crl.IsNotNull())
                {
                    return crl.IsRevoked(RevocationCheckCertificate) ? X509ChainStatusFlags.Revoked : X509ChainStatusFlags.NoError;
                }
            }
            return X509ChainStatusFlags.RevocationStatusUnknown;
        }

        /// <summary>A list is read only if the certificate's issuer, as its chain finds it, issued and signed it.</summary>
        private bool IsSignedByIssuer(X509Crl crl)
        {
            // Revocation checking is off and every ignore flag is set, so the result of Build is
            // not consulted; only the element order matters, and element 1 is taken as the issuer.
            using (var chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck, VerificationFlags = X509VerificationFlags.AllFlags } })
            {
                chain.Build(Certificate);
                // A chain of one element, as for a self-signed certificate or an issuer that
                // cannot be found, leaves no issuer key to verify against.
                if (chain.ChainElements.Count < 2 || crl.IssuerDN.Equivalent(RevocationCheckCertificate.IssuerDN) == false)
                {
                    return false;
                }
                try
                {
                    // Verify throws when the list's signature does not match the issuer's public
                    // key, and the catch turns any such exception into false.
                    crl.Verify(Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(chain.ChainElements[1].Certificate).GetPublicKey());
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }
    }
}
