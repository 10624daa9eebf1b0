/*
 * Computes an MD5 digest and renders it as lowercase hex, two digits per byte, so every result is
 * 32 characters long. One MD5 instance is created per provider and reused on every call.
 */
using System.Security.Cryptography;
using System.Text;

namespace com.aldalin.brasalor.CryptoCore.Keys.HashProviders
{
    public class MD5HashProvider : IHashProvider
    {
        private readonly MD5 algorithmImplementation = MD5.Create();

        public string ComputeHash(byte[] sourceBytes)
        {
            byte[] result = algorithmImplementation.ComputeHash(sourceBytes);

            var out2 = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                out2.Append(result[i].ToString("x2"));
            }

            return out2.ToString();
        }
    }
}
