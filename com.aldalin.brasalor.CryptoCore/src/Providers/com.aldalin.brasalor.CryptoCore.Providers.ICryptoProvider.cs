/*
 * Declares a crypto provider that signs and verifies XML and data, and checks certificates and
 * passwords. Init takes a parameter set and returns an ICryptoProvider, so calls can be chained.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Checking;

namespace com.aldalin.brasalor.CryptoCore.Providers
{
    public interface ICryptoProvider
    {
        CryptoParameters Parameters { get; set; }
        ICryptoProvider Init(CryptoParameters parameters);


        string SignXml(string sourceXml);
        string SignData(string sourceData);
        bool VerifyXml(string signedXml);
        /// <summary>
        /// Unlike VerifyXml, which gets only the signed XML, this takes the signature, the source
        /// data and the certificate separately.
        /// </summary>
        bool VerifyData(string signature, string sourceData, X509Certificate2 certificate);
        bool IsInstalled();
        bool IsVerifyDataModeOn();
        X509Certificate2 ExportDefaultCertificate();
        CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext);
        bool CheckPassword(String password);
    }
}
