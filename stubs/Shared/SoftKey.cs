// Shared by the crypto stand-ins (linked into each of their projects): a key container kept in a PKCS#12
// file, read with BouncyCastle, with the XML-DSig and raw signatures the stood-in providers make.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace StandIns
{
    internal class SoftKey
    {
        private const string SignatureAlgorithm = "SHA256WITHRSA";

        internal AsymmetricKeyParameter PrivateKey { get; private set; }

        internal Org.BouncyCastle.X509.X509Certificate Certificate { get; private set; }

        internal X509Certificate2 DotNetCertificate
        {
            get { return new X509Certificate2(Certificate.GetEncoded()); }
        }

        /// <summary>Reads the key container; a wrong PIN or a damaged file raises an error.</summary>
        internal static SoftKey Load(string path, string pin)
        {
            using (var stream = File.OpenRead(path))
                return Load(stream, pin);
        }

        internal static SoftKey Load(Stream stream, string pin)
        {
            var store = new Pkcs12StoreBuilder().Build();
            store.Load(stream, (pin ?? "").ToCharArray());
            var alias = store.Aliases.FirstOrDefault(store.IsKeyEntry);
            if (alias == null)
                throw new IOException("No private key in the container");
            return new SoftKey
            {
                PrivateKey = store.GetKey(alias).Key,
                Certificate = store.GetCertificate(alias).Certificate
            };
        }

        /// <summary>Finds the container file KeystorePath/uid(.p12|.pfx).</summary>
        internal static string FindContainer(string keystorePath, string uid)
        {
            var path = Path.Combine(keystorePath ?? "", uid ?? "");
            foreach (var candidate in new[] { path + ".p12", path + ".pfx", path })
            {
                if (File.Exists(candidate))
                    return candidate;
            }
            throw new FileNotFoundException("Key container not found", path);
        }

        internal byte[] SignData(byte[] data)
        {
            ISigner signer = SignerUtilities.GetSigner(SignatureAlgorithm);
            signer.Init(true, PrivateKey);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        internal static bool VerifyData(byte[] data, byte[] signature, byte[] certificate)
        {
            var publicKey = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate).GetPublicKey();
            ISigner signer = SignerUtilities.GetSigner(SignatureAlgorithm);
            signer.Init(false, publicKey);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.VerifySignature(signature);
        }

        /// <summary>Enveloped XML-DSig (RSA-SHA256, C14N) appended to the root, with the certificate in KeyInfo.</summary>
        internal string SignXml(string xml)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(xml);
            var reference = new Reference { Uri = "", DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigC14NTransform());
            var keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(DotNetCertificate));
            var signedXml = new SignedXml(document)
            {
                SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)PrivateKey),
                KeyInfo = keyInfo
            };
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return document.OuterXml;
        }

        /// <summary>Checks the first ds:Signature against the certificate it carries; returns that certificate or null.</summary>
        internal static X509Certificate2 VerifyXml(string xml)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(xml);
            var nodes = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (nodes.Count == 0)
                return null;
            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)nodes[0]);
            var certificate = signedXml.KeyInfo.OfType<KeyInfoX509Data>()
                .SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            if (certificate == null)
                return null;
            return signedXml.CheckSignature(certificate, true) ? certificate : null;
        }
    }
}
