/*
 * Signs and verifies text with the RSA key of an X509Certificate2. Both directions hash the UTF-8
 * bytes with SHA1 and sign or verify that hash under the SHA1 OID. The signature travels as a
 * Base64 string.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.brasalor.CryptoCore.Principal
{
    public class RsaCryptoServiceProvider : CryptoServiceProvider
    {
        public override string SignXml(string sourceXml, X509Certificate2 certificate)
        {
            return SignXml(sourceXml, certificate, string.Empty, string.Empty);
        }

        public override string SignData(string sourceData, X509Certificate2 certificate)
        {
            if (!certificate.HasPrivateKey)
            {
                throw new Exception("Сертификат не содержит закрытого ключа для подписи");
            }

            // The cast throws InvalidCastException if the certificate's private key is not an
            // RSACryptoServiceProvider.
            RSACryptoServiceProvider cryptoServiceProvider = (RSACryptoServiceProvider)certificate.PrivateKey;

            byte[] hash = new SHA1Managed().ComputeHash(sourceData.GetBytes(Encoding.UTF8));

            return Convert.ToBase64String(cryptoServiceProvider.SignHash(hash, CryptoConfig.MapNameToOID("SHA1")));
        }

        /// <summary>
        /// The argument order is signature first, then data. signature must be valid Base64,
        /// otherwise Convert.FromBase64String throws.
        /// </summary>
        public override bool VerifyData(string signature, string sourceData, X509Certificate2 certificate)
        {
            RSACryptoServiceProvider cryptoServiceProvider = (RSACryptoServiceProvider)certificate.PublicKey.Key;

            byte[] hash = new SHA1Managed().ComputeHash(sourceData.GetBytes(Encoding.UTF8));

            return cryptoServiceProvider.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA1"), Convert.FromBase64String(signature));
        }
    }
}
