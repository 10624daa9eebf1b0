/*
 * Signs and verifies enveloped XML signatures with the .NET SignedXml classes and checks
 * certificate chains; most other operations are stubs returning empty strings, true or null that
 * derived providers override. The protected constructor registers SHA-1 identifiers so signing and
 * verifying can resolve them. Init stores the parameters and returns the instance for chaining,
 * first running a validator supplied by a subclass when signing through the CSP is enabled.
 */
using System;
using System.Linq;
using System.Xml;
using System.Security.Cryptography.X509Certificates;

using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Principal.Xml;

namespace com.aldalin.brasalor.CryptoCore.Principal
{
    public class CryptoServiceProvider : ICryptoServiceProvider
    {
        public CryptoParameters Parameters { get; set; }

        protected CryptoServiceProvider()
        {
            // Maps both XMLDSig URI forms of SHA-1 and RSA-SHA1 to implementation types in
            // CryptoConfig. This lets SignedXml create the digest and signature objects when a
            // document names either form.
            CryptoConfig.AddAlgorithm(typeof(SHA1CryptoServiceProvider), new String[] { "http://www.w3.org/2001/04/xmldsig-more#sha1", "http://www.w3.org/2000/09/xmldsig#sha1" });
            CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA1SignatureDescription), new String[] { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha1", "http://www.w3.org/2000/09/xmldsig#rsa-sha1" });
        }

        public virtual String SignXml(String sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod)
        {
            var sourceXmlDocument = sourceXml.ToXmlDocument();

            // An empty Uri makes the reference cover the whole document. Together with the
            // enveloped transform, this leaves the signature element out of its own digest.
            Reference reference = new Reference { Uri = "" };

            // An empty digestMethod keeps the default of Reference; an empty signatureMethod below
            // likewise keeps the default of SignedXml.
            if (digestMethod.IsNotEmpty())
            {
                reference.DigestMethod = digestMethod;
            }

            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            // Passing true includes XML comments in canonicalization, so editing a comment changes
            // the digest.
            reference.AddTransform(new XmlDsigC14NTransform(true));

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificate));

            // The signing key is the certificate's private key. ComputeSignature fails if the
            // certificate carries none.
            SignedXml signedXml = new SignedXml(sourceXmlDocument) { SigningKey = certificate.PrivateKey, KeyInfo = keyInfo };

            if (signatureMethod.IsNotEmpty())
            {
                signedXml.SignedInfo.SignatureMethod = signatureMethod;
            }
            
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            var xmlDigitalSignature = signedXml.GetXml();
            
            if (sourceXmlDocument.DocumentElement != null)
            {
                // ImportNode is needed because the signature element belongs to a different
                // document. The signature is appended as the last child of the root; when there is
                // no root, the text is returned without it.
                sourceXmlDocument.DocumentElement.AppendChild(sourceXmlDocument.ImportNode(xmlDigitalSignature, true));
            }

            return sourceXmlDocument.ConvertToString();
        }

        public virtual ICryptoServiceProvider Init(CryptoParameters parameters)
        {
            // A validator is requested only when signing through the CSP is on. A null parameters
            // object throws here, before anything is stored.
            if (parameters.UseCSPToSignData)
            {
                ICryptoParametersValidator validator = GetParametersValidator();
                if (validator != null)
                {
                    validator.Validate(parameters);

                }
            }
                  
                Parameters = parameters;

                return this;
          }

        public virtual String SignXml(String sourceXml)
        {
            return "";
        }

        public virtual String SignXml(String sourceXml, X509Certificate2 certificate)
        {
            return "";
        }

        public virtual String SignData(String sourceData)
        {
            return "";
        }

        public virtual String SignData(String sourceData, X509Certificate2 certificate)
        {
            return "";
        }

        public virtual bool VerifyData(String signature, String sourceData, X509Certificate2 certificate)
        {
            return true;
        }

        public virtual bool VerifyXml(String sourceXml)
        {
            XmlDocument xmlDocument = sourceXml.ToXmlDocument();

            SignedXml signedXml = new SignedXml(xmlDocument);
            
            XmlNodeList signatureNodeList = xmlDocument.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            // Only the first Signature element in the XMLDSig namespace is checked, using the key
            // found in its KeyInfo.
            signedXml.LoadXml((XmlElement)(signatureNodeList[0]));

            return signedXml.CheckSignature();
        }

        public virtual bool IsInstalled() 
        {
            return true;
        }

        public virtual bool IsVerifyDataModeOn()
        {
            return true;
        }

        public virtual X509Certificate2 ExportDefaultCertificate()
        {
            return null;
        }

        public virtual CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            using (X509Chain chain = new X509Chain())
            {
                // Revocation is not consulted, and time-validity errors are ignored while the
                // chain is built at dateTimeContext.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
                chain.ChainPolicy.VerificationTime = dateTimeContext;

                if (!chain.Build(certificate))
                {
                    return new CertificateValidationResult(60);
                }

                var chainElementsWithBad = chain.ChainElements.ToList();

                // The first chain element is the certificate itself, so only its own statuses
                // decide the signature-invalid result.
                var chainStatus = chainElementsWithBad.First().Statuses();

                if (chainStatus.Contains(X509ChainStatusFlags.NotSignatureValid))
                {
                    return new CertificateValidationResult(21);
                }

                return new CertificateValidationResult();
            }
        }

        public virtual Boolean CheckPassword(String password)
        {
            return true;
        }

        public virtual ICryptoParametersValidator GetParametersValidator()
        {
            return null;
        }
    }
}
