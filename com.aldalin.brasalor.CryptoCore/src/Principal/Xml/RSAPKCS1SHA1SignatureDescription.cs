/*
 * Describes RSA PKCS#1 v1.5 signatures over SHA-1 for XML-DSig. Its four type names let
 * CryptoConfig-based code such as SignedXml create the key, digest, formatter and deformatter. The
 * formatter and deformatter are built directly and given "SHA1", because both need a hash
 * algorithm set before they can sign or verify.
 */
using System.Security.Cryptography;

namespace com.aldalin.brasalor.CryptoCore.Principal.Xml
{
    /// <summary>
    /// Описание подписи RSA-SHA1 (PKCS#1) для XML-DSig
    /// </summary>
    public class RSAPKCS1SHA1SignatureDescription : SignatureDescription
    {
        public RSAPKCS1SHA1SignatureDescription()
        {
            this.KeyAlgorithm = typeof(RSACryptoServiceProvider).FullName;
            this.DigestAlgorithm = typeof(SHA1CryptoServiceProvider).FullName;
            this.FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;
            this.DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            var deformatter = new RSAPKCS1SignatureDeformatter(key);
            deformatter.SetHashAlgorithm("SHA1");
            return deformatter;
        }

        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            var formatter = new RSAPKCS1SignatureFormatter(key);
            formatter.SetHashAlgorithm("SHA1");
            return formatter;
        }
    }
}
