/*
 * Stands in for a real provider when signing or verification through one is turned off. All three
 * SignXml overloads return the XML unchanged, with no Signature element, and VerifyXml accepts
 * anything. IsVerifyDataModeOn reports false, and VerifyCertificate returns a freshly constructed
 * result whatever the certificate and date. Members not overridden here keep the behavior of
 * CryptoServiceProvider.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Principal;

namespace com.aldalin.brasalor.CryptoCore.Providers.Helpers
{
    /// <summary>
    /// Заглушка (МОКАП) криптопровайдера: используется, когда подпись или проверка через криптопровайдер отключена.
    /// Не инициализируется, данные не подписывает и любую подпись считает верной.
    /// </summary>
    public class StubCryptoServiceProvider : CryptoServiceProvider
    {
        public override String SignXml(String sourceXml)
        {
            return sourceXml;
        }

        public override String SignXml(String sourceXml, X509Certificate2 certificate)
        {
            return sourceXml;
        }

        public override String SignXml(String sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod)
        {
            return sourceXml;
        }

        public override bool VerifyXml(String sourceXml)
        {
            // True even for text that is not well-formed XML, since nothing is parsed.
            return true;
        }

        public override bool IsVerifyDataModeOn()
        {
            return false;
        }

        public override CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            return new CertificateValidationResult();
        }
    }
}
