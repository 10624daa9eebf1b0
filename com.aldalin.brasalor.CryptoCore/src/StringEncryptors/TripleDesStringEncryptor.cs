/*
 * Encrypts and decrypts strings with Triple DES, using a key and IV fixed in the constructor. Both
 * directions go through Transform, which turns the text into code page 1251 bytes, pushes them
 * through a CryptoStream and decodes the output bytes with the same code page.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace com.aldalin.brasalor.CryptoCore.StringEncryptors
{
    public class TripleDesStringEncryptor : IStringEncryptor
    {
        private readonly ICryptoTransform decryptor;
        private readonly ICryptoTransform encryptor;

        /// <summary>
        /// CreateEncryptor and CreateDecryptor throw unless the key is a valid Triple DES length of
        /// 16 or 24 bytes and the IV is 8 bytes, the block size.
        /// </summary>
        public TripleDesStringEncryptor()
        {
            var key = Encoding.ASCII.GetBytes("PLACEHOLDER_KEY_24_BYTES");
            var initvector = Encoding.ASCII.GetBytes("INIT_VEC");

            var transform = new TripleDESCryptoServiceProvider();
            encryptor = transform.CreateEncryptor(key, initvector);
            decryptor = transform.CreateDecryptor(key, initvector);
        }

        public string EncryptString(string plainText)
        {
            return Transform(plainText, encryptor);
        }

        public string DecryptString(string encryptedText)
        {
            return Transform(encryptedText, decryptor);
        }

        private static string Transform(string text, ICryptoTransform transform)
        {
            // A null input gives null back, not an exception.
            if (text == null) return null;

            using (var stream = new MemoryStream())
            using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                var buffer = Encoding.GetEncoding(1251).GetBytes(text);
                cs.Write(buffer, 0, buffer.Length);
                // FlushFinalBlock writes the final padded block; without it, ToArray would return
                // incomplete output.
                cs.FlushFinalBlock();

                return Encoding.GetEncoding(1251).GetString(stream.ToArray());
            }
        }
    }
}
