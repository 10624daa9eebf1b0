/*
 * A static entry point that builds a new TripleDesStringEncryptor on every call.
 */
namespace com.aldalin.brasalor.CryptoCore.StringEncryptors
{
    public class StringEncryptor
    {
        public static string EncryptString(string plainText)
        {
            return ProvideDefaultEncryptor().EncryptString(plainText);
        }

        public static string DecryptString(string encryptedString)
        {
            return ProvideDefaultEncryptor().DecryptString(encryptedString);
        }

        /// <summary>
        /// Because each call makes a new instance, encrypt and decrypt share only that class's
        /// fixed key and IV.
        /// </summary>
        private static IStringEncryptor ProvideDefaultEncryptor()
        {
            return new TripleDesStringEncryptor();
        }
    }
}
