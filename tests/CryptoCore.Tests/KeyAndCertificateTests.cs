/*
 * Checks key documents made by CryptoKeyManager, and how the default certificate is exported and
 * described, each against a fresh TestPki keystore.
 */
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Keys;
using com.aldalin.brasalor.CryptoCore.Keys.HashProviders;
using com.aldalin.brasalor.CryptoCore.Providers;
using Xunit;

namespace CryptoCore.Tests
{
    public class KeyAndCertificateTests
    {
        [Fact]
        public void CryptoKey_MadeByTheProvider_Verifies_AndIsRefusedWhenAlteredOrFromAnotherOwner()
        {
            var provider = new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL"));
            var manager = new CryptoKeyManager(provider, new MD5HashProvider());

            // The key is built by CreateNew, given "PREKEY-0001", and is returned as XML text
            // containing a Key element.
            var key = manager.CreateNew("PREKEY-0001");

            Assert.Contains("<Key>", key);
            Assert.Equal(KeyVerificationResult.OK, manager.Verify(key));
            // Inserting a 0 right after the opening Key tag alters the signed payload while
            // keeping the XML shape, which gives WrongSignature.
            Assert.Equal(KeyVerificationResult.WrongSignature, manager.Verify(key.Replace("<Key>", "<Key>0")));
            var otherOwner = new CryptoKeyManager(new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL")), new MD5HashProvider());
            // A manager over another fresh keystore has a different certificate, so the untouched
            // key gives WrongCertificate instead of WrongSignature.
            Assert.Equal(KeyVerificationResult.WrongCertificate, otherOwner.Verify(key));
        }

        [Fact]
        public void DefaultCertificate_IsExportedAndDescribed()
        {
            var parameters = TestPki.NewKeystore("OpenSSL");

            var certificate = new CryptoProvider().Init(parameters).ExportDefaultCertificate();
            // Both helpers work from the parameters alone and must name the same thumbprint as the
            // provider's export.
            var info = new X509CertificateHelper(parameters).GetCertificateInfo();
            var description = new CryptoProviderInitializationInfo(parameters).ExtractDefaultCertificateInfo();

            Assert.Equal("CN=Test signer", certificate.Subject);
            // The exported certificate carries only the public part.
            Assert.False(certificate.HasPrivateKey);
            Assert.Contains(certificate.Thumbprint, info);
            // The description is Russian text that includes the thumbprint and the key usage in
            // parentheses.
            Assert.Contains("Отпечаток: " + certificate.Thumbprint, description);
            Assert.Contains("(DigitalSignature)", description);
        }
    }
}
