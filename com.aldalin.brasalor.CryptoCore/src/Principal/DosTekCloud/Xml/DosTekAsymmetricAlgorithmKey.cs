/*
 * Acts as a SignedXml signing key that hands the hash to DosTekCryptoProvider instead of signing
 * with a local key container. Each SignHash call replaces the cached certificate with the one
 * returned by the service. GetCertificate therefore yields null until the first signing and
 * afterwards returns the certificate from the latest signing.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml;
using DosTekCryptoServiceClient;
using DosTekCryptoServiceClient.Extensions;

namespace com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud.Xml
{
    public class DosTekAsymmetricAlgorithmKey : VipNetAsymmetricAlgorithmKey
    {
        private X509Certificate2 certificate;

        private DosTekCryptoServiceClient.DosTekCryptoProvider dosTekCryptoProvider { get; set; }

        public DosTekAsymmetricAlgorithmKey(VipNetNativeCryptoServiceProvider provider, DosTekCredentials credentials)
            : base(provider)
        {
            dosTekCryptoProvider = new DosTekCryptoServiceClient.DosTekCryptoProvider(credentials);
        }

        public override byte[] SignHash(byte[] hash)
        {
            // A null hash is rejected with CryptographicException before any service call is made.
            if (hash == null)
            {
                throw new CryptographicException("Данные для подписи не указаны");
            }

            DosTekSignDataResult signResult = dosTekCryptoProvider.SignHash(hash);
            
            certificate = signResult.Certificate;
            
            return signResult.Signature;
        }

        public X509Certificate2 GetCertificate()
        {
            return certificate;
        }
    }
}
