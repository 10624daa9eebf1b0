/*
 * Implements the crypto service for the Kalkan provider with an OpenSSL-based XMLClass and OpenSSL
 * X509 wrappers. Init stores the parameters and creates the XMLClass; SignXml and VerifyXml wrap
 * each use of it in initXML and freeXML. The signing key is the .p12 or .pfx file that
 * CertificatePathHelper finds for the default key UID, opened with DefaultPIN. VerifyCertificate
 * takes the first CRL distribution point that answers a HEAD request with 200, asks
 * CertificateRevocationListStore for that list's file path and checks the certificate against it.
 * IsInstalled and CheckPassword always return true.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using OpenSSL.Core;
using OpenSSL.X509;
using OpenSSL.XMLsec;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using Org.BouncyCastle.Security;
using X509Certificate = OpenSSL.X509.X509Certificate;

namespace com.aldalin.brasalor.CryptoCore.Principal.Kalkan
{
    public partial class KalkanCryptoServiceProvider : ICryptoServiceProvider
    {
        private XMLClass xmlClass;


        public CryptoParameters Parameters { get; set; }

        /// <summary>
        /// The path is recomputed on every access, so a key file added or renamed on disk is picked
        /// up without a new Init; it is empty when no matching file exists.
        /// </summary>
        protected string DefaultCertificatePath
        {
            get
            {
                var pathHelper = new CertificatePathHelper();
                return pathHelper.GetCertificatePath(Parameters);
            }
        }

        public ICryptoServiceProvider Init(CryptoParameters parameters)
        {
            Parameters = parameters;
            xmlClass = new XMLClass();
            return this;
        }

        public string SignXml(string sourceXml)
        {
            xmlClass.initXML();
            byte[] fileBytes = sourceXml.GetBytes(Encoding.UTF8);
            // The source text is encoded as UTF-8 and signed with the default key file and PIN,
            // and the signed bytes are decoded back as UTF-8.
            byte[] resigned = xmlClass.signXMLbytes(fileBytes, DefaultCertificatePath, Parameters.DefaultPIN, "");
            xmlClass.freeXML();

            return resigned.GetString(Encoding.UTF8);
        }


        public string SignXml(string sourceXml, X509Certificate2 certificate)
        {
            return SignXml(sourceXml);
        }
        public string SignXml(string sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod)
        {
            return SignXml(sourceXml);
        }

        public bool VerifyXml(string sourceXml)
        {
            xmlClass.initXML();
            byte[] fileBytes = sourceXml.GetBytes(Encoding.UTF8);
            // The paths of all .cer files in the CA store are passed along, and GetPaths throws if
            // the folder is missing or empty. Only a return code of 1 counts as valid.
            int result = xmlClass.verifyXMLbytes(fileBytes, RootCertificateHelper.GetPaths(Parameters.CAStorePath));
            xmlClass.freeXML();

            return result == 1;
        }

        public bool IsInstalled()
        {
            return true;
        }

        public bool IsVerifyDataModeOn()
        {
            return Parameters.UseCSPToVerifyData;
        }


        public ICryptoParametersValidator GetParametersValidator()
        {
            return new KalkanCryptoParametersValidator();
        }

        public X509Certificate2 ExportDefaultCertificate()
        {
            using (BIO certificateStream = BIO.File(DefaultCertificatePath, "rb"))
            {
                // The PKCS#12 file is opened with the default PIN, and the certificate is handed
                // to X509Certificate2 as PEM text in ASCII bytes.
                X509Certificate certificate = X509Certificate.FromPKCS12(certificateStream, Parameters.DefaultPIN);
                return new X509Certificate2(Encoding.ASCII.GetBytes(certificate.PEM));
            }
        }


        public CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            try
            {
                var fileName = String.Empty;

                // Distribution points are tried in the order the certificate lists them, and the
                // first one answering a HEAD request with 200 is used.
                var urls = DotNetUtilities.FromX509Certificate(certificate).GetCrlDistributionPoints();
                foreach (var url in urls)
                {
                    if (FileDownloader.CheckUrl(url))
                    {
                        fileName = CertificateRevocationListStore.GetCrlFilePath(url);
                        break;
                    }
                }

                var certChainStream = new BIO(certificate.Export(X509ContentType.Cert));
                using (var result = BIO.File(fileName, "rb"))
                using (var crl = X509_CRL.FromDER(result))
                using (var context = new X509StoreContext())
                {
                    // A checkByCrl result of 1 yields a default CertificateValidationResult; any
                    // other value is reported as CertificateRevoked.
                    int checkByCrlResult = context.checkByCrl(crl, X509Certificate.FromDER(certChainStream));

                    return (checkByCrlResult == 1)
                               ? new CertificateValidationResult()
                               : new CertificateValidationResult(ErrorCodeType.CertificateRevoked);

                }
            }
            catch (Exception e)
            {
                Log.Error("Проверка сертификата через Kalkan завершилась ошибкой. Лог проверки: {0}");
                Log.Error(e);
                // Failures are logged and returned as a result carrying the exception message
                // instead of being thrown.
                return new CertificateValidationResult(e.Message);
            }
        }

        public bool CheckPassword(string password)
        {
            return true;
        }
    }
}
