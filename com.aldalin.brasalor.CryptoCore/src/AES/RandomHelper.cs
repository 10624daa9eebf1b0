/*
 * Fills a new array of the requested length from the platform's cryptographic random generator; a
 * length of 0 returns an empty array.
 */
using System.Security.Cryptography;
using System.Text;

namespace com.aldalin.brasalor.CryptoCore.AES
{
    public static class RandomHelper
    {
        public static byte[] GenerateRandomData(int length)
        {
            var result = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(result);
            }
            return result;
        }
    }
}
