/*
 * Implements the crypto service by delegating to a Java JceCryptoProvider reached through the
 * jni4net bridge. Init validates the parameters, stores them and starts the JVM. It must run
 * before the signing and verifying calls, because each of them fetches the cached Java provider
 * for the stored Parameters from BridgeObjectManager. Java returns plain objects, which are cast
 * to string or bool. The overloads that take a certificate or algorithm URIs ignore those
 * arguments and sign with the configured default key.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters.Extensions;
using kz.aldalin.jce.provider;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public class JceCryptoServiceProvider : ICryptoServiceProvider
    {
        public CryptoParameters Parameters { get; set; }

        public ICryptoServiceProvider Init(CryptoParameters parameters)
        {
            // Validation runs before Parameters is assigned, so a rejected configuration leaves
            // the previous Parameters and the bridge untouched.
            ICryptoParametersValidator parametersValidator = GetParametersValidator();
            if (parametersValidator != null)
            {
                parametersValidator.Validate(parameters);
            }
            
            Parameters = parameters;
            
            BridgeManager.Initialize(Parameters);

            return this;
        }

        public string SignXml(string sourceXml)
        {
            return (string)BridgeObjectManager.GetInstance(Parameters).signXml(sourceXml);
        }

        public string SignData(string sourceData)
        {
            return (string) BridgeObjectManager.GetInstance(Parameters).signData(sourceData);
        }

        public string SignXml(string sourceXml, X509Certificate2 certificate)
        {
            return SignXml(sourceXml);
        }

        public string SignXml(string sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod)
        {
            return SignXml(sourceXml);
        }

        public bool VerifyData(string signatureValue, string sourceData, X509Certificate2 certificate)
        {
            // The Java call takes the data first and the signature second, the reverse of this
            // method's parameter order, and takes the certificate as Base64 of its DER bytes.
            return (bool)BridgeObjectManager.GetInstance(Parameters).verifyData(sourceData, signatureValue, Convert.ToBase64String(certificate.RawData));
        }

        public bool IsInstalled()
        {
            var jceProviderInstallation = new JCEProviderInstallation();
            
            return jceProviderInstallation.CheckInstallation("1.6");
        }
        
        public bool IsVerifyDataModeOn()
        {
            return Parameters.UseCSPToVerifyData;
        }

        public ICryptoParametersValidator GetParametersValidator()
        {
            return new JceCryptoParametersValidator();
        }

        public bool VerifyXml(string sourceXml)
        {
            return (bool)BridgeObjectManager.GetInstance(Parameters).verifyXml(sourceXml);
        }

        public X509Certificate2 ExportDefaultCertificate()
        {
            byte[] certificateData = BridgeObjectManager.GetInstance(Parameters).exportDefaultCertificate();
            
            return new X509Certificate2(certificateData);
        }

        public CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            try
            {
                int validationResult = BridgeObjectManager.GetInstance(Parameters).verifyCertificate(certificate.GetRawCertData());
                return new CertificateValidationResult(validationResult);
            }
            catch (Exception e)
            {
                Log.Error(e);

                // Any exception is logged and reported as CertificateValidityPeriodExpired instead
                // of being propagated.
                return new CertificateValidationResult(ErrorCodeType.CertificateValidityPeriodExpired);
            }
        }

        public bool CheckPassword(string password)
        {
            // The full converted parameters are passed along with the candidate password.
            return BridgeObjectManager.GetInstance(Parameters).checkPassword(Parameters.ConvertToJceParameters(), password);
        }
    }
}
