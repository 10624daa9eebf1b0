/*
 * Creates and checks enveloped XML-DSig signatures, and detached signatures of UTF-8 text, with
 * GOST R 34.10-2001 over GOST R 34.11-94; the signing and native verification work goes to a
 * VipNetNativeCryptoServiceProvider. The constructor registers the hash and signature description
 * types with CryptoConfig under the W3C URIs, so SignedXml can resolve the methods named in
 * SignedInfo. Init must run before the other members, since it creates the native provider from
 * the container name, PIN and machine-store flag in the parameters.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters.Extensions;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet
{
    /// <summary>
    /// Криптопровайдер VipNet: подпись XML (ГОСТ Р 34.10-2001 / 34.11-94) ключом контейнера через CryptoAPI
    /// </summary>
    public class VipNetCryptoServiceProvider : CryptoServiceProvider
    {
        public const string GostDigestMethodUrl = "http://www.w3.org/2001/04/xmldsig-more#gostr3411";

        public const string GostSignatureMethodUrl = "http://www.w3.org/2001/04/xmldsig-more#gostr34102001-gostr3411";

        protected VipNetNativeCryptoServiceProvider NativeProvider { get; private set; }

        protected string GostXmlDigestMethodUrl
        {
            get { return GostDigestMethodUrl; }
        }

        protected string GostXmlSignatureMethodUrl
        {
            get { return GostSignatureMethodUrl; }
        }

        public VipNetCryptoServiceProvider()
        {
            // CryptoConfig registration is process-wide, so these URIs resolve for any SignedXml
            // in the process and not only for this provider's.
            CryptoConfig.AddAlgorithm(typeof(VipNetHashAlgorithm), GostDigestMethodUrl);
            CryptoConfig.AddAlgorithm(typeof(VipNetSignatureDescription), GostSignatureMethodUrl);
        }

        public override ICryptoServiceProvider Init(CryptoParameters parameters)
        {
            base.Init(parameters);
            NativeProvider = new VipNetNativeCryptoServiceProvider(parameters.Container, parameters.DefaultPIN, parameters.UseMachineKeyStore());
            return this;
        }

        public override string SignXml(string sourceXml)
        {
            return SignXml(sourceXml, ExportDefaultCertificate());
        }

        public override string SignXml(string sourceXml, X509Certificate2 certificate)
        {
            XmlDocument document = sourceXml.ToXmlDocument();

            // An empty Uri references the whole document. The enveloped transform leaves the
            // Signature element out of the digest and C14N canonicalizes the rest, so the digest
            // still matches after the signature is appended.
            var reference = new Reference { Uri = "", DigestMethod = GostXmlDigestMethodUrl };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigC14NTransform());

            var keyInfo = new KeyInfo();
            // The signer's certificate is embedded so VerifyXml can find the public key in the
            // signed document itself.
            keyInfo.AddClause(new KeyInfoX509Data(certificate));

            // The key object only forwards SignHash and VerifyHash to the native provider opened
            // for this container.
            var signedXml = new SignedXml(document) { SigningKey = new VipNetAsymmetricAlgorithmKey(NativeProvider), KeyInfo = keyInfo };
            // Setting the GOST URI makes SignedXml look up the signature description registered in
            // the constructor.
            signedXml.SignedInfo.SignatureMethod = GostXmlSignatureMethodUrl;
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();

            if (document.DocumentElement != null)
            {
                // The Signature element is imported into the document and appended as the last
                // child of the root.
                document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            }
            return document.ConvertToString();
        }

        public override string SignData(string sourceData)
        {
            return Convert.ToBase64String(NativeProvider.SignData(sourceData.GetBytes(System.Text.Encoding.UTF8)));
        }

        public override bool VerifyXml(string sourceXml)
        {
            XmlDocument document = sourceXml.ToXmlDocument();

            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            var signedXml = new SignedXml(document);
            // Only the first Signature element in the XML-DSig namespace is checked; the document
            // is expected to contain one.
            signedXml.LoadXml((XmlElement)signatures[0]);

            var certificate = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(x => x.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            // When KeyInfo carries no X.509 certificate, PublicKeyCertificate stays null and the
            // key falls back to the container's own certificate.
            var key = new VipNetAsymmetricAlgorithmKey(NativeProvider) { PublicKeyCertificate = certificate != null ? certificate.RawData : null };

            return signedXml.CheckSignature(key);
        }

        public override bool VerifyData(string signature, string sourceData, X509Certificate2 certificate)
        {
            // The signature must be Base64; the certificate reaches the native provider as its DER
            // bytes.
            return NativeProvider.VerifyData(sourceData.GetBytes(System.Text.Encoding.UTF8), Convert.FromBase64String(signature), certificate.RawData);
        }

        public override bool IsInstalled()
        {
            return NativeProvider.IsInstalled();
        }

        public override bool IsVerifyDataModeOn()
        {
            return Parameters.UseCSPToVerifyData;
        }

        public override X509Certificate2 ExportDefaultCertificate()
        {
            return new X509Certificate2(NativeProvider.ExportPublicKeyCertificate());
        }

        public override bool CheckPassword(string password)
        {
            try
            {
                // A separate provider is built with the candidate password, leaving NativeProvider
                // untouched; GetKeySize makes it open the container, and any exception, whatever
                // its cause, yields false.
                new VipNetNativeCryptoServiceProvider(Parameters.Container, password, Parameters.UseMachineKeyStore()).GetKeySize();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override ICryptoParametersValidator GetParametersValidator()
        {
            // The returned validator requires both a container name and a PIN.
            return new VipNetJceCryptoParametersValidator();
        }
    }
}
