/*
 * Checks XML and detached data signing for several provider names and for the COM-based provider.
 * Further tests cover the path with CSP use switched off, a damaged signature value, and the ways
 * Init refuses bad keystore settings. Each signing test takes its provider from
 * TestPki.NewKeystore, verifies the untouched output, and expects verification to fail after one
 * value in the text is edited.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Principal.IolaCOM;
using com.aldalin.brasalor.CryptoCore.Providers;
using Xunit;

namespace CryptoCore.Tests
{
    public class SigningTests
    {
        /// <summary>
        /// Holds Cyrillic text so that one test can alter non-ASCII content.
        /// </summary>
        private const string Request = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Request><Sum>100.00</Sum><Text>Чек</Text></Request>";

        [Theory]
        [InlineData("OpenSSL")]
        [InlineData("Kalkan")]
        [InlineData("OpenSSLJCE")]
        public void SignXml_GivesEnvelopedSignature_ThatVerifyXmlAccepts_AndRejectsOnceAltered(string provider)
        {
            var cryptoProvider = new CryptoProvider().Init(TestPki.NewKeystore(provider));

            var signed = cryptoProvider.SignXml(Request);

            var document = new XmlDocument();
            document.LoadXml(signed);
            // Enveloped signature: the Signature element is appended as the root's last child, and
            // the signed content stays readable in place.
            Assert.Equal("Signature", document.DocumentElement.LastChild.LocalName);
            Assert.Equal("100.00", document.SelectSingleNode("/Request/Sum").InnerText);
            Assert.True(cryptoProvider.VerifyXml(signed));
            Assert.False(cryptoProvider.VerifyXml(signed.Replace("100.00", "900.00")));
        }

        [Fact]
        public void IolaCOMProvider_SignsAndVerifiesXml()
        {
            var provider = new IolaCOMCryptoServiceProvider().Init(TestPki.NewKeystore("IolaCOM"));

            var signed = provider.SignXml(Request);

            Assert.True(provider.VerifyXml(signed));
            // Replacing the Cyrillic word shows that non-ASCII content is covered by the
            // signature.
            Assert.False(provider.VerifyXml(signed.Replace("Чек", "Счёт")));
        }

        [Fact]
        public void WithCspSigningOff_StubPathLeavesXmlUnsignedAndAcceptsIt()
        {
            // No keystore or key settings at all; with both switches off, Init needs no key,
            // SignXml returns the input unchanged and VerifyXml accepts it.
            var parameters = new CryptoParameters { UseCSPToSignData = false, UseCSPToVerifyData = false };
            var cryptoProvider = new CryptoProvider().Init(parameters);

            var signed = cryptoProvider.SignXml(Request);

            Assert.Equal(Request, signed);
            Assert.True(cryptoProvider.VerifyXml(signed));
        }

        [Theory]
        [InlineData("OpenSSL")]
        [InlineData("Kalkan")]
        [InlineData("OpenSSLJCE")]
        public void SignData_GivesDetachedSignature_ThatVerifyDataAcceptsForTheSameTextOnly(string provider)
        {
            var cryptoProvider = new CryptoProvider().Init(TestPki.NewKeystore(provider));
            var certificate = cryptoProvider.ExportDefaultCertificate();

            var signature = cryptoProvider.SignData("{\"Sum\":100}");

            Assert.True(cryptoProvider.VerifyData(signature, "{\"Sum\":100}", certificate));
            // Same signature and certificate with a different text must fail.
            Assert.False(cryptoProvider.VerifyData(signature, "{\"Sum\":900}", certificate));
        }

        [Fact]
        public void VerifyXml_RejectsDamagedSignatureValue()
        {
            var cryptoProvider = new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL"));
            var document = new XmlDocument();
            document.LoadXml(cryptoProvider.SignXml(Request));
            var value = document.GetElementsByTagName("SignatureValue")[0];
            var bytes = Convert.FromBase64String(value.InnerText);
            // XOR with 0xFF flips every bit of the sixth byte, so the Base64 stays valid and only
            // the signature value changes.
            bytes[5] ^= 0xFF;
            value.InnerText = Convert.ToBase64String(bytes);

            Assert.False(cryptoProvider.VerifyXml(document.OuterXml));
        }

        [Fact]
        public void Init_WithWrongPassword_Fails()
        {
            var parameters = TestPki.NewKeystore("OpenSSL");
            // Init opens the container, so a wrong PIN fails there, before any signing.
            parameters.DefaultPIN = "wrong";

            Assert.ThrowsAny<Exception>(() => new CryptoProvider().Init(parameters));
        }

        [Fact]
        public void Init_WithoutKeyContainer_FailsWithContainerNotFound()
        {
            var parameters = TestPki.NewKeystore("OpenSSL");
            parameters.DefaultKeyUID = "absent";

            var error = Assert.ThrowsAny<Exception>(() => new CryptoProvider().Init(parameters));
            // The Russian message text is matched literally, so rewording it in the provider
            // breaks this test.
            Assert.Contains("ключевой контейнер не найден", error.Message);
        }

        [Fact]
        public void Init_WithoutProviderSettings_IsRefusedByItsValidator()
        {
            var parameters = TestPki.NewKeystore("OpenSSL");
            // An empty PIN is refused by the settings validator, and its message must mention the
            // password.
            parameters.DefaultPIN = "";

            var error = Assert.ThrowsAny<Exception>(() => new CryptoProvider().Init(parameters));
            Assert.Contains("пароль", error.Message);
        }
    }
}
