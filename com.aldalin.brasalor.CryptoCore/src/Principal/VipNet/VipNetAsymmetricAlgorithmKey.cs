using System.Security.Cryptography;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet
{
    /// <summary>
    /// Ключ ГОСТ Р 34.10 ключевого контейнера VipNet: подпись и проверка хэша выполняются криптопровайдером
    /// </summary>
    public class VipNetAsymmetricAlgorithmKey : AsymmetricAlgorithm
    {
        protected VipNetNativeCryptoServiceProvider Provider { get; private set; }

        /// <summary>
        /// Сертификат, открытым ключом которого проверяется подпись; если не задан - сертификат контейнера
        /// </summary>
        public byte[] PublicKeyCertificate { get; set; }

        public VipNetAsymmetricAlgorithmKey(VipNetNativeCryptoServiceProvider provider)
        {
            Provider = provider;
        }

        public override string SignatureAlgorithm
        {
            get { return VipNetCryptoServiceProvider.GostSignatureMethodUrl; }
        }

        public override string KeyExchangeAlgorithm
        {
            get { return null; }
        }

        public virtual byte[] SignHash(byte[] hash)
        {
            return Provider.SignHash(hash);
        }

        public virtual bool VerifyHash(byte[] rgbHash, byte[] signature)
        {
            return Provider.VerifyHash(rgbHash, signature, PublicKeyCertificate ?? Provider.ExportPublicKeyCertificate());
        }
    }
}
