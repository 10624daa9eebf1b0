/*
 * Signs and verifies UTF-8 text with keys handled by BouncyCastle. Elliptic-curve keys use GOST R
 * 34.10 over GOST R 34.11, and any other key uses SHA-1 with RSA. Signing reloads the PKCS#12 file
 * at DefaultCertificatePath with Parameters.DefaultPIN on every call, while verification takes the
 * public key of the given certificate. Signatures travel as Base64.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace com.aldalin.brasalor.CryptoCore.Principal.Kalkan
{
    public partial class KalkanCryptoServiceProvider
    {
        /// <summary>
        /// Подпись данных (UTF-8) ключом контейнера по умолчанию, результат в Base64
        /// </summary>
        public string SignData(string sourceData)
        {
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            using (var stream = File.OpenRead(DefaultCertificatePath))
            {
                store.Load(stream, Parameters.DefaultPIN.ToCharArray());
            }
            // The first alias holding a private key is used; First throws
            // InvalidOperationException when the store has none.
            var alias = store.Aliases.First(store.IsKeyEntry);
            AsymmetricKeyParameter key = store.GetKey(alias).Key;

            ISigner signer = SignerUtilities.GetSigner(GetSignatureAlgorithm(key));
            signer.Init(true, key);
            byte[] data = Encoding.UTF8.GetBytes(sourceData);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>
        /// Проверка подписи данных (Base64) открытым ключом сертификата
        /// </summary>
        public bool VerifyData(string signature, string sourceData, X509Certificate2 certificate)
        {
            AsymmetricKeyParameter key = DotNetUtilities.FromX509Certificate(certificate).GetPublicKey();

            ISigner signer = SignerUtilities.GetSigner(GetSignatureAlgorithm(key));
            signer.Init(false, key);
            byte[] data = Encoding.UTF8.GetBytes(sourceData);
            signer.BlockUpdate(data, 0, data.Length);
            // The text must be encoded exactly as it was when signed, and a malformed Base64
            // signature throws FormatException instead of returning false.
            return signer.VerifySignature(Convert.FromBase64String(signature));
        }

        private static string GetSignatureAlgorithm(AsymmetricKeyParameter key)
        {
            return key is ECKeyParameters ? "GOST3411WITHECGOST3410" : "SHA1WITHRSA";
        }
    }
}
