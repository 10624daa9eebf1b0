/*
 * Issues and checks crypto keys. A key is a small XML document carrying the hash of an ASCII
 * pre-key, signed by the injected crypto provider. Verify first checks the XML signature. Only
 * when the provider's verify-data mode is on does it also compare the certificate carried in the
 * key with the provider's default certificate. Outcomes are reported as KeyVerificationResult
 * values.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.ExceptionHandlingHelper;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Exceptions;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.CryptoCore.Keys.HashProviders;
using com.aldalin.brasalor.CryptoCore.Providers;
using System.Text;

namespace com.aldalin.brasalor.CryptoCore.Keys
{
    public class CryptoKeyManager
    {
        private ICryptoProvider CryptoProvider { get; set; }
        private IHashProvider HashProvider { get; set; }
        
        public CryptoKeyManager(ICryptoProvider cryptoProvider, IHashProvider hashProvider)
        {
            CryptoProvider = cryptoProvider;
            HashProvider = hashProvider;
        }

        public string CreateNew(string prekey)
        {
            // With MD5HashProvider injected, this is a 32-character lowercase hex string that
            // becomes the text of the Key element.
            string hash = HashProvider.ComputeHash(prekey.GetBytes(Encoding.ASCII));

            string xml = string.Format("<?xml version=\"1.0\"?><CryptoKey><Key>{0}</Key></CryptoKey>", hash);

            return CryptoProvider.SignXml(xml);
        }

        public KeyVerificationResult Verify(string key)
        {
            Log.Info("Пришел ключ на валидацию: {0}", key);

            bool result = CryptoProvider.VerifyXml(key);

            Log.Info("Результат проверки подписи: {0}", result);

            if (!result)
            {
                return KeyVerificationResult.WrongSignature;
            }

            // The key's certificate is read and logged whenever the signature is valid, even when
            // the comparison below is skipped.
            var keyCertificate = key.GetCertificate();
            Log.Info("Сертификат из криптоключа: {0}", keyCertificate.ToString());

            if (!CryptoProvider.IsVerifyDataModeOn())
            {
                return KeyVerificationResult.OK;
            }

            var providerCertificate = CryptoProvider.ExportDefaultCertificate();
            Log.Info("Сертификат из хранилища: {0}", providerCertificate.ToString());

            bool checkCertificatesSerial = keyCertificate.Equals(providerCertificate);
            Log.Info("Результат сравнения сертификатов: {0}", checkCertificatesSerial);

            // A valid signature whose certificate differs from the stored default certificate
            // yields WrongCertificate rather than OK.
            return checkCertificatesSerial ? KeyVerificationResult.OK : KeyVerificationResult.WrongCertificate;
        }
    }
}
