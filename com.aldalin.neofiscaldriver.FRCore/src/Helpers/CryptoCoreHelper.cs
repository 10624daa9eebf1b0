/*
 * Checks a certificate with the signature of a TLS certificate validation callback. It initialises
 * a new CryptoProvider on each call, using parameters from CryptoProviderParametersProvider, and
 * verifies the certificate at the current local time. The result is true only when verification
 * reports error code zero; every other outcome is logged and returns false.
 */
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Providers;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers
{
    /// <summary>
    /// Хелпер для работы с CryptoCore.
    /// </summary>
    public static class CryptoCoreHelper
    {
        #region Methods
        /// <summary>
        /// Валидирует сертификат.
        /// </summary>
        public static bool ValidateCertificate(object certificate, X509Certificate x509Certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            try
            {
                // The incoming certificate is wrapped in an X509Certificate2 for the provider.
                CertificateValidationResult validationResult = new CryptoProvider().Init(new Fiscalization.Providers.CryptoProviderParametersProvider().GetCryptoParameters()).VerifyCertificate(new X509Certificate2(x509Certificate), DateTimeOffset.Now.DateTime);

                // Any non-zero error code falls through to rejection, with its code and message
                // logged.
                if (validationResult.ErrorCode == 0)
                {
                    return true;
                }

                Log.Error("Сертификат не прошел проверку. Причина ({0}): {1}", validationResult.ErrorCode, validationResult.Message);
                return false;

            }
            catch (Exception ex)
            {
                // Exceptions from loading parameters, initialising the provider or verifying are
                // logged and turned into rejection, so the callback returns false instead of
                // throwing.
                Log.Error("При проверке сертифиата возникла ошибка: " + ex);
                return false;
            }
        }
        #endregion
    }
}
