/*
 * Checks the GOST providers chosen by name through CryptoProvider.Init. Before each test, a fresh
 * GOST key container is written with TestPki into a folder that the CRYPTOAPI_KEYSTORE environment
 * variable points at. One provider finds its container by name and PIN; the other takes a service
 * URL, here a file URI of that folder, and picks its key by DefaultINN. Each signed XML must
 * verify untouched and fail once its amount is changed.
 */
using System;
using System.IO;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Providers;
using Xunit;

namespace CryptoCore.Tests
{
    /// <summary>GOST providers: VipNet through the CryptoAPI stand-in, the DosTek cloud through its client stand-in.</summary>
    public class GostProviderTests
    {
        private const string Request = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Request><Sum>100.00</Sum></Request>";

        /// <summary>A GOST key container "signer.p12" (PIN "secret") in a new folder, also made the CryptoAPI key store.</summary>
        private static string NewGostContainerFolder()
        {
            var folder = TestPki.NewFolder();
            var key = TestPki.NewGostKey();
            // The GOST key signs its own certificate, because no issuer key is passed.
            TestPki.WriteContainer(Path.Combine(folder, "signer.p12"), "secret", key, TestPki.NewCertificate("GOST signer", key));
            // A process-wide setting; the provider finds the container folder through it.
            Environment.SetEnvironmentVariable("CRYPTOAPI_KEYSTORE", folder);
            return folder;
        }

        [Fact]
        public void VipNet_SignsXmlWithGost_AndVerifiesIt_AndRejectsItOnceAltered()
        {
            NewGostContainerFolder();
            var provider = new CryptoProvider().Init(new CryptoParameters
            {
                Provider = "VipNet", Container = "signer", DefaultPIN = "secret", UseCSPToSignData = true, UseCSPToVerifyData = true
            });

            var signed = provider.SignXml(Request);

            // The signature names the GOST R 34.10-2001 with GOST R 34.11 algorithm pair.
            Assert.Contains("gostr34102001-gostr3411", signed);
            Assert.True(provider.VerifyXml(signed));
            Assert.False(provider.VerifyXml(signed.Replace("100.00", "900.00")));
            // Detached data signatures must also verify with the exported certificate.
            Assert.True(provider.VerifyData(provider.SignData("text"), "text", provider.ExportDefaultCertificate()));
        }

        [Fact]
        public void VipNet_WithWrongPin_CannotSign()
        {
            NewGostContainerFolder();
            var provider = new CryptoProvider().Init(new CryptoParameters
            {
                Provider = "VipNet", Container = "signer", DefaultPIN = "wrong", UseCSPToSignData = true, UseCSPToVerifyData = true
            });

            // Init itself must succeed with the wrong PIN, since it runs outside the lambda; the
            // failure is expected only when signing.
            Assert.ThrowsAny<Exception>(() => provider.SignXml(Request));
        }

        [Fact]
        public void DosTekCloud_SignsXmlWithTheCloudKey_ThatTheGostCheckAccepts()
        {
            var folder = NewGostContainerFolder();
            // Renamed so that the container's file name matches DefaultINN.
            File.Move(Path.Combine(folder, "signer.p12"), Path.Combine(folder, "123456789012.p12"));
            var provider = new CryptoProvider().Init(new CryptoParameters
            {
                Provider = "DosTekCloud", CryptoServiceUrl = new Uri(folder).AbsoluteUri, DefaultINN = "123456789012", DefaultPIN = "secret",
                UseCSPToSignData = true, UseCSPToVerifyData = true
            });

            var signed = provider.SignXml(Request);

            Assert.True(provider.VerifyXml(signed));
            Assert.False(provider.VerifyXml(signed.Replace("100.00", "900.00")));
        }
    }
}
