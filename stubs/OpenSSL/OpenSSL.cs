// Stand-in for the OpenSSL .NET wrapper (OpenSSL.Core, OpenSSL.X509) and the Kalkan SDK's XML signing
// extension (OpenSSL.XMLsec): called members only; PKCS#12, DER, CRL and XML-DSig work is done with
// BouncyCastle and .NET.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.X509;
using StandIns;

namespace OpenSSL.Core
{
    public class BIO : IDisposable
    {
        internal readonly byte[] Data;

        public BIO(byte[] data)
        {
            Data = data;
        }

        /// <summary>
        /// The mode is ignored and the whole file is read at once, so this BIO only supplies bytes,
        /// unlike an OpenSSL file BIO, which opens the file in that mode.
        /// </summary>
        public static BIO File(string path, string mode)
        {
            return new BIO(System.IO.File.ReadAllBytes(path));
        }

        public void Dispose()
        {
        }
    }
}

namespace OpenSSL.X509
{
    using OpenSSL.Core;

    public class X509Certificate : IDisposable
    {
        internal Org.BouncyCastle.X509.X509Certificate Certificate { get; private set; }

        public static X509Certificate FromPKCS12(BIO bio, string password)
        {
            return new X509Certificate { Certificate = SoftKey.Load(new MemoryStream(bio.Data), password).Certificate };
        }

        public static X509Certificate FromDER(BIO bio)
        {
            return new X509Certificate { Certificate = new X509CertificateParser().ReadCertificate(bio.Data) };
        }

        public string PEM
        {
            get
            {
                // Lines here are 76 characters long and end in CRLF, as the .NET InsertLineBreaks
                // option makes them, while OpenSSL writes PEM in 64-character lines ending in LF.
                return "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(Certificate.GetEncoded(), Base64FormattingOptions.InsertLineBreaks)
                       + "\n-----END CERTIFICATE-----\n";
            }
        }

        public void Dispose()
        {
        }
    }

    public class X509_CRL : IDisposable
    {
        internal X509Crl Crl { get; private set; }

        public static X509_CRL FromDER(BIO bio)
        {
            return new X509_CRL { Crl = new X509CrlParser().ReadCrl(bio.Data) };
        }

        public void Dispose()
        {
        }
    }

    public class X509StoreContext : IDisposable
    {
        /// <summary>1 when the certificate is not in the list, 0 when it is revoked.</summary>
        public int checkByCrl(X509_CRL crl, X509Certificate certificate)
        {
            return crl.Crl.IsRevoked(certificate.Certificate) ? 0 : 1;
        }

        public void Dispose()
        {
        }
    }
}

namespace OpenSSL.XMLsec
{
    public class XMLClass
    {
        private bool initialized;

        public void initXML()
        {
            initialized = true;
        }

        public void freeXML()
        {
            initialized = false;
        }

        public byte[] signXMLbytes(byte[] xml, string p12Path, string pin, string signNodeId)
        {
            CheckInitialized();
            return Encoding.UTF8.GetBytes(SoftKey.Load(p12Path, pin).SignXml(Encoding.UTF8.GetString(xml)));
        }

        /// <summary>1 when the signature is valid and its certificate is issued by one of the CA certificates.</summary>
        public int verifyXMLbytes(byte[] xml, string[] caCertificatePaths)
        {
            CheckInitialized();
            var certificate = SoftKey.VerifyXml(Encoding.UTF8.GetString(xml));
            if (certificate == null)
                return 0;
            var signer = new X509CertificateParser().ReadCertificate(certificate.RawData);
            return caCertificatePaths.Any(path => IsIssuedBy(signer, File.ReadAllBytes(path))) ? 1 : 0;
        }

        private static bool IsIssuedBy(Org.BouncyCastle.X509.X509Certificate certificate, byte[] caCertificate)
        {
            try
            {
                certificate.Verify(new X509CertificateParser().ReadCertificate(caCertificate).GetPublicKey());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void CheckInitialized()
        {
            if (!initialized)
                throw new InvalidOperationException("XML library is not initialized");
        }
    }
}
