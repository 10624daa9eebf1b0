/*
 * Runs the e-document path of the crypto core and its two signed-document validators against a
 * fresh keystore from TestPki, then checks how the crypto parameter string is parsed and
 * serialized. Each signing test builds a provider with CryptoProvider().Init, wraps it in
 * CryptoCoreImplementation and passes that core to the check or validator under test. Every signed
 * output is checked twice: once untouched, where it must pass, and once after a plain string
 * replacement, where a specific code or exception code is expected.
 */
using System;
using System.Text;
using System.Xml;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.brasalor.CryptoCore.Core;
using com.aldalin.brasalor.CryptoCore.EDocument;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.CryptoCore.Validators;
using com.aldalin.brasalor.CryptoCore.XmlContainers;
using Xunit;

namespace CryptoCore.Tests
{
    public class EDocumentTests
    {
        /// <summary>0 is "no message"; the test CA is trusted nowhere and its certificates name no CRL: issuer and revocation may warn.</summary>
        private class AcceptableCodes : IAcceptableMessageCodesProvider
        {
            public int[] GetAcceptableCodes()
            {
                // Passed to CheckEDocument only for the untouched document; the altered-document
                // check below passes an empty array, so no message code is tolerated there.
                return new[] { 0, 20, 51 };
            }
        }

        /// <summary>
        /// Cyrillic text and the numero sign, so the Base64 round-trip in Content/Data also covers
        /// multi-byte UTF-8; the altered test swaps in the same text ending in 13.
        /// </summary>
        private static readonly byte[] Report = Encoding.UTF8.GetBytes("Z-отчёт №12");

        [Fact]
        public void EDocument_IsCreatedSigned_AndItsCheckFailsOnlyOnceAltered()
        {
            var core = new CryptoCoreImplementation(new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL")));

            var eDocument = core.CreateEDocument(Report, "z-report.txt");

            var document = new XmlDocument();
            document.LoadXml(eDocument);
            // The content is stored as the Base64 of the exact bytes passed to CreateEDocument,
            // under /EDocument/Content/Data.
            Assert.Equal(Convert.ToBase64String(Report), document.SelectSingleNode("/EDocument/Content/Data").InnerText);
            // Two entry points check the untouched document and both must accept it:
            // CheckEDocument with status OK and VerifyXml with code 000.
            Assert.Equal("OK", core.CheckEDocument(eDocument, new AcceptableCodes().GetAcceptableCodes()).SignatureValid.Status);
            Assert.Equal("000", core.VerifyXml(eDocument).Code);

            // Replacing one Base64 string with another keeps the XML well formed and changes only
            // the signed content.
            var altered = eDocument.Replace(Convert.ToBase64String(Report), Convert.ToBase64String(Encoding.UTF8.GetBytes("Z-отчёт №13")));
            // With no acceptable codes, content that no longer matches its signature yields
            // message code 11, and VerifyXml gives 900 for the same document.
            Assert.Equal(11, core.CheckEDocument(altered, new int[0]).SignatureValid.MessageCode);
            Assert.Equal("900", core.VerifyXml(altered).Code);
        }

        [Fact]
        public void SignedXmlValidator_PassesTheSignedEDocument_AndRefusesAnAlteredOneWith224()
        {
            var core = new CryptoCoreImplementation(new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL")));
            var eDocument = core.CreateEDocument(Report, "z-report.txt");
            // Uses the same tolerated codes as the direct check above.
            var validator = new SignedXmlDocumentValidator(core, new AcceptableCodes());

            // Returns without throwing for the untouched document.
            validator.Validate(new EDocumentXmlDocument(eDocument));

            // Changing only the file name inside the signed XML is enough for ValidationException
            // code 224, so the name is part of what the check covers.
            var error = Assert.Throws<ValidationException>(() => validator.Validate(new EDocumentXmlDocument(eDocument.Replace("z-report", "y-report"))));
            Assert.Equal(224, error.Code);
        }

        [Fact]
        public void SignedJsonValidator_PassesASignedJson_AndRefusesAlteredOrUnsignedOnes()
        {
            // Kept apart from the core because SignData and ExportDefaultCertificate are called on
            // it directly to build the signed JSON.
            var provider = new CryptoProvider().Init(TestPki.NewKeystore("OpenSSL"));
            var core = new CryptoCoreImplementation(provider);
            // The signing time is written into the JSON text itself, so it is part of the signed
            // bytes.
            var json = "{\"Sum\":\"100.00\",\"SigningDateTime\":\"" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz") + "\"}";
            var signed = new SignedJsonDocument
            {
                OriginalJsonDocument = json, SignatureValue = provider.SignData(json), SignatureCertificate = provider.ExportDefaultCertificate()
            };
            var validator = new SignedJsonDocumentValidator(core, new AcceptableCodes());

            // OnCorrectness throws ValidationException when the check fails; here it must not
            // throw.
            validator.Validate(signed).OnCorrectness();

            // The failures build on the same object: changed content gives 751, then content
            // changed and no certificate gives 223, then both of those and no signature value
            // gives 940.
            signed.OriginalJsonDocument = json.Replace("100.00", "900.00");
            Assert.Equal(751, Assert.Throws<ValidationException>(() => validator.Validate(signed).OnCorrectness()).Code);
            signed.SignatureCertificate = null;
            Assert.Equal(223, Assert.Throws<ValidationException>(() => validator.Validate(signed).OnCorrectness()).Code);
            signed.SignatureValue = null;
            Assert.Equal(940, Assert.Throws<ValidationException>(() => validator.Validate(signed).OnCorrectness()).Code);
        }

        [Fact]
        public void EDocumentName_IsReadBackAsSet_AlsoALatinOneThatReadsAsBase64()
        {
            // "Test" is four valid Base64 characters, so it could be read as Base64, yet it must
            // come back as plain text; the Cyrillic name must round-trip unchanged too.
            Assert.Equal("Test", new EDocumentPrototype { Name = "Test" }.Name);
            Assert.Equal("Отчёт.pdf", new EDocumentPrototype { Name = "Отчёт.pdf" }.Name);
        }
    }

    public class CryptoParametersTests
    {
        /// <summary>Configured the way the program configures it: a parameter string, defaults and a base directory.</summary>
        private class ConfiguredParameters : CryptoParametersProvider
        {
            public override string GetCrytoParametersString()
            {
                // The string overrides the defaults: UseCSPToVerifyData is false here and true in
                // the defaults, and the test expects false.
                return "Provider=OpenSSL;KeystorePath=${basedir}/KeyStore/;DefaultKeyUID=signer;DefaultPIN=secret;UseCSPToVerifyData=false";
            }

            public override System.Collections.Generic.Dictionary<string, object> GetDefaultValues()
            {
                // CAStorePath, JvmOptions and UseCSPToSignData appear only here, so their asserted
                // values must come from the defaults.
                return new System.Collections.Generic.Dictionary<string, object>
                {
                    { "CAStorePath", "${basedir}/KeyStore/CA_cert/" }, { "JvmOptions", "-Xmx128m" }, { "UseCSPToSignData", true }, { "UseCSPToVerifyData", true }
                };
            }

            public override string ConvertBaseDirectory(string value)
            {
                // The placeholder is replaced in parsed values and defaults alike, e.g.
                // ${basedir}/KeyStore/CA_cert/ becomes /opt/nfd/KeyStore/CA_cert/.
                return value.Replace("${basedir}", "/opt/nfd");
            }
        }

        [Fact]
        public void ParameterString_IsParsedWithDefaultsAndBaseDirectory_AndSerializedBack()
        {
            var parameters = new ConfiguredParameters().GetCryptoParameters();

            Assert.Equal("OpenSSL", parameters.Provider);
            Assert.Equal("/opt/nfd/KeyStore/", parameters.KeystorePath);
            Assert.Equal("/opt/nfd/KeyStore/CA_cert/", parameters.CAStorePath);
            Assert.Equal("secret", parameters.DefaultPIN);
            Assert.False(parameters.UseCSPToVerifyData);
            Assert.True(parameters.UseCSPToSignData);
            Assert.Equal("-Xmx128m", parameters.JvmOptions);

            // Serialize followed by Build must give back the same key UID, keystore path and both
            // CSP switches; only these four fields are compared.
            var again = new CryptoParametersBuilder().Build(new CryptoParametersSerializer().Serialize(parameters));
            Assert.Equal(parameters.DefaultKeyUID, again.DefaultKeyUID);
            Assert.Equal(parameters.KeystorePath, again.KeystorePath);
            Assert.Equal(parameters.UseCSPToSignData, again.UseCSPToSignData);
            Assert.Equal(parameters.UseCSPToVerifyData, again.UseCSPToVerifyData);
        }
    }
}
