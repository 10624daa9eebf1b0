// Stand-in for the IolaCOM signing COM component (IolaCOM.IolaCOM2): called members only. Keys are PKCS#12
// containers KeyPath/<key uid>(.p12|.pfx) opened with the PIN given by SetPIN; signing, verifying and the
// certificate validation log are done with BouncyCastle and .NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.X509;
using StandIns;

namespace IolaCOM
{
    public class IolaCOM2
    {
        private string pin;
        private string lastError = "";

        public int ProvType { get; set; }
        public int KeyType { get; set; }
        public int CertType { get; set; }
        public string KeyPath { get; set; }
        public string CertPath { get; set; }
        public int ValidType { get; set; }
        public bool UseSSCert { get; set; }
        public string CrlFUrl { get; set; }
        public string CrlFPath { get; set; }

        public void SetPIN(string value)
        {
            pin = value;
        }

        public string SignXML(string keyUid, int flags, string encoding, string xml, object signNode)
        {
            return Key(keyUid).SignXml(xml);
        }

        public string SignData2(string keyUid, int flags, string data, string options)
        {
            return Convert.ToBase64String(Key(keyUid).SignData(Encoding.UTF8.GetBytes(data)));
        }

        public bool VerifyXML(object certificate, int flags, string encoding, string xml)
        {
            return SoftKey.VerifyXml(xml) != null;
        }

        /// <summary>Exports the certificate of the key container as PEM text.</summary>
        public bool ExportDoc(string keyUid, int docType, int format, ref string docOut, int flags, ref string keys)
        {
            try
            {
                docOut = "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(Key(keyUid).Certificate.GetEncoded()) + "\n-----END CERTIFICATE-----\n";
                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks a certificate at a time against the CA certificates of CertPath and the CRL file CrlFPath;
        /// writes one "step - status" line per step and throws when a step failed.
        /// </summary>
        public void ValidateDoc(string certificateBase64, DateTime dateTime)
        {
            var log = new List<string>();
            var failed = false;
            Action<string, bool> step = (name, ok) => { log.Add(name + " - " + (ok ? "OK" : "FAILED")); failed |= !ok; };

            X509Certificate certificate = null;
            try
            {
                certificate = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificateBase64));
            }
            catch (Exception)
            {
            }
            step("Check certificate and time", certificate != null);
            if (certificate != null)
            {
                var issuer = CaCertificates().FirstOrDefault(ca => ca.SubjectDN.Equivalent(certificate.IssuerDN));
                step("Build certificates chain", issuer != null);
                step("Check expiring in certificate chain", certificate.IsValid(dateTime));
                if (issuer != null)
                    step("Verify signatures in certificate chain", IsSignedBy(certificate, issuer));
                if (!string.IsNullOrEmpty(CrlFPath))
                {
                    X509Crl crl = null;
                    try
                    {
                        crl = new X509CrlParser().ReadCrl(File.ReadAllBytes(CrlFPath));
                    }
                    catch (Exception)
                    {
                    }
                    step("Read full CRL", crl != null);
                    if (crl != null)
                        step("Seek checking certificate in CRL data", !crl.IsRevoked(certificate));
                }
            }
            lastError = string.Join("\r\n", log);
            if (failed)
                throw new InvalidOperationException("Certificate validation failed");
        }

        public string GetLastErrorString()
        {
            return lastError;
        }

        private SoftKey Key(string keyUid)
        {
            return SoftKey.Load(SoftKey.FindContainer(KeyPath, keyUid), pin);
        }

        private IEnumerable<X509Certificate> CaCertificates()
        {
            if (string.IsNullOrEmpty(CertPath) || !Directory.Exists(CertPath))
                return Enumerable.Empty<X509Certificate>();
            return Directory.GetFiles(CertPath, "*.cer").Select(f => new X509CertificateParser().ReadCertificate(File.ReadAllBytes(f)));
        }

        private static bool IsSignedBy(X509Certificate certificate, X509Certificate issuer)
        {
            try
            {
                certificate.Verify(issuer.GetPublicKey());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
