/*
 * Exposes BouncyCastle's GOST R 34.11-94 digest as a .NET HashAlgorithm, so SignedXml can compute
 * digests under the GOST URI this type is registered with. Data passes straight into the digest,
 * and HashFinal copies out its 32 bytes, matching the 256 bits in HashSizeValue.
 */
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Digests;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet
{
    /// <summary>
    /// Хэш ГОСТ Р 34.11-94 (параметры CryptoPro)
    /// </summary>
    public class VipNetHashAlgorithm : HashAlgorithm
    {
        private readonly Gost3411Digest digest = new Gost3411Digest();

        public VipNetHashAlgorithm()
        {
            HashSizeValue = 256;
        }

        public override void Initialize()
        {
            // Resets the digest so one instance can hash several inputs.
            digest.Reset();
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            digest.BlockUpdate(array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            return hash;
        }
    }
}
