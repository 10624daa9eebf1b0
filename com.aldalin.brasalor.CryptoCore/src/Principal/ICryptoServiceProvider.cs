using System;
using com.aldalin.brasalor.CryptoCore.Checking;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.brasalor.CryptoCore.Principal {
    public interface ICryptoServiceProvider {
        CryptoParameters Parameters { get; set; }

        ICryptoServiceProvider Init(CryptoParameters parameters);
        string SignXml(string sourceXml);

        string SignData(string sourceData);

        string SignXml(string sourceXml, X509Certificate2 certificate);

        string SignXml(string sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod);

        bool VerifyXml(string signedXml);

        bool VerifyData(string signature, string sourceData, X509Certificate2 certificate);
        bool IsInstalled();
        bool IsVerifyDataModeOn();
        ICryptoParametersValidator GetParametersValidator();

        /// <summary>
        /// Expoting default certificate
        /// </summary>
        /// <returns>Default X509 certificate</returns>
        X509Certificate2 ExportDefaultCertificate();

        /// <summary>
        /// Verifies specified certificate on different set of validation parameters
        /// </summary>
        /// <param name="certificate">X.509 certificate</param>
        /// <param name="dateTimeContext">Validation time</param>
        /// <returns>Result of certificate validation</returns>
        CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext);

        /// <summary>
        /// Checks password of default certificate for equality with the supplied string
        /// </summary>
        /// <returns>True if passwords are the same, overwise false</returns>
        bool CheckPassword(string password);
    }
}
