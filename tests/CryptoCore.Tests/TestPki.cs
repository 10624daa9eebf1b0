/*
 * Makes throwaway PKI material with BouncyCastle for the crypto tests: RSA and GOST key pairs,
 * X.509 certificates that are self-signed or issued by a given CA, CRLs, and PKCS#12 containers.
 * NewKeystore ties these together into a temp folder holding a CA and a signer container, and
 * returns CryptoParameters pointing at it. All output shares one SecureRandom and one serial
 * counter, which rises with each certificate made.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using com.aldalin.brasalor.CryptoCore.Principal;

// Mono 6.8 loads BouncyCastle types unreliably from parallel test classes: run the classes one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CryptoCore.Tests
{
    /// <summary>Keys, certificates, CRLs and PKCS#12 containers made for the tests with BouncyCastle.</summary>
    internal static class TestPki
    {
        /// <summary>
        /// Shared by key generation, certificate and CRL signing, and the PKCS#12 salt.
        /// </summary>
        private static readonly SecureRandom Random = new SecureRandom();
        /// <summary>
        /// Rises once per certificate, so each certificate made in a run gets its own serial; CRL
        /// entries list certificates by serial.
        /// </summary>
        private static int serial = 1;

        internal static AsymmetricCipherKeyPair NewRsaKey()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 1024));
            return generator.GenerateKeyPair();
        }

        internal static AsymmetricCipherKeyPair NewGostKey()
        {
            var generator = new ECKeyPairGenerator("ECGOST3410");
            // Key pair on the CryptoPro-A curve of GOST R 34.10-2001, with the GOST R 34.11-94
            // CryptoPro hash parameter set and no encryption parameter set.
            var set = Org.BouncyCastle.Asn1.CryptoPro.CryptoProObjectIdentifiers.GostR3410x2001CryptoProA;
            var domain = new Org.BouncyCastle.Crypto.Parameters.ECGost3410Parameters(
                new Org.BouncyCastle.Crypto.Parameters.ECNamedDomainParameters(set, Org.BouncyCastle.Asn1.CryptoPro.ECGost3410NamedCurves.GetByOid(set)),
                set, Org.BouncyCastle.Asn1.CryptoPro.CryptoProObjectIdentifiers.GostR3411x94CryptoProParamSet, null);
            generator.Init(new Org.BouncyCastle.Crypto.Parameters.ECKeyGenerationParameters(domain, Random));
            return generator.GenerateKeyPair();
        }

        internal static X509Certificate NewCertificate(string subject, AsymmetricCipherKeyPair key, AsymmetricCipherKeyPair issuerKey = null,
            X509Certificate issuer = null, DateTime? notAfter = null, int keyUsage = KeyUsage.DigitalSignature | KeyUsage.NonRepudiation,
            string crlUrl = null)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(serial++));
            generator.SetSubjectDN(new X509Name("CN=" + subject));
            // Without an issuer, the certificate names itself as issuer, and it is signed below
            // with its own key.
            generator.SetIssuerDN(issuer != null ? issuer.SubjectDN : new X509Name("CN=" + subject));
            var until = notAfter ?? DateTime.UtcNow.AddYears(1);
            // A valid certificate starts a day ago; when notAfter is already past, it starts a
            // year before notAfter so the window is not empty, e.g. notAfter a month ago gives
            // thirteen months ago to a month ago.
            generator.SetNotBefore(until < DateTime.UtcNow ? until.AddYears(-1) : DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(until);
            generator.SetPublicKey(key.Public);
            // Critical key usage, which defaults to DigitalSignature and NonRepudiation.
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
            // Only self-issued certificates get critical BasicConstraints with CA=true, so they
            // can issue others.
            if (issuer == null)
                generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            if (crlUrl != null)
            {
                // The CRL URL is carried as a URI general name in a single distribution point.
                var name = new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, crlUrl));
                generator.AddExtension(X509Extensions.CrlDistributionPoints, false,
                    new CrlDistPoint(new[] { new DistributionPoint(new DistributionPointName(name), null, null) }));
            }
            var signingKey = (issuerKey ?? key).Private;
            // The signer's key type picks the algorithm: GOST for EC keys, SHA-256 with RSA
            // otherwise; issuerKey signs when it is given, else the certificate's own key.
            return generator.Generate(new Asn1SignatureFactory(signingKey is Org.BouncyCastle.Crypto.Parameters.ECPrivateKeyParameters ? "GOST3411WITHECGOST3410" : "SHA256WITHRSA", signingKey, Random));
        }

        internal static byte[] NewCrl(AsymmetricCipherKeyPair caKey, X509Certificate ca, params X509Certificate[] revoked)
        {
            var generator = new X509V2CrlGenerator();
            generator.SetIssuerDN(ca.SubjectDN);
            // Valid from an hour ago to a day ahead, so the list is current when it is checked.
            generator.SetThisUpdate(DateTime.UtcNow.AddHours(-1));
            generator.SetNextUpdate(DateTime.UtcNow.AddDays(1));
            foreach (var certificate in revoked)
                generator.AddCrlEntry(certificate.SerialNumber, DateTime.UtcNow.AddHours(-1), CrlReason.KeyCompromise);
            // Always signed with SHA256WITHRSA, so caKey must be an RSA key.
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", caKey.Private, Random)).GetEncoded();
        }

        internal static void WriteContainer(string path, string pin, AsymmetricCipherKeyPair key, X509Certificate certificate)
        {
            var store = new Pkcs12StoreBuilder().Build();
            // One entry under alias "key", holding the private key and its single certificate; the
            // PIN protects the saved file.
            store.SetKeyEntry("key", new AsymmetricKeyEntry(key.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = File.Create(path))
                store.Save(stream, pin.ToCharArray(), Random);
        }

        internal static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "cryptocore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            // Returned with a trailing slash, because callers append file names by plain
            // concatenation.
            return path + "/";
        }

        /// <summary>A folder with the container "signer.p12" (PIN "secret") and the CA certificate "ca.cer".</summary>
        internal static CryptoParameters NewKeystore(string provider)
        {
            var folder = NewFolder();
            var caKey = NewRsaKey();
            // A self-signed CA allowed to sign certificates and CRLs; the signer certificate below
            // is issued by it.
            var ca = NewCertificate("Test CA", caKey, keyUsage: KeyUsage.KeyCertSign | KeyUsage.CrlSign);
            var key = NewRsaKey();
            WriteContainer(folder + "signer.p12", "secret", key, NewCertificate("Test signer", key, caKey, ca));
            // The CA certificate is written in DER form next to the container.
            File.WriteAllBytes(folder + "ca.cer", ca.GetEncoded());
            // Keystore, CA store and class path all point at the same folder; DefaultKeyUID and
            // Container name signer.p12 without its extension, and the PIN matches the one it was
            // saved with.
            return new CryptoParameters
            {
                Provider = provider, KeystorePath = folder, CAStorePath = folder, DefaultKeyUID = "signer", DefaultPIN = "secret",
                Container = "signer", JarsClassPath = folder, UseCSPToSignData = true, UseCSPToVerifyData = true
            };
        }
    }
}
