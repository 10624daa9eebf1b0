/*
 * Declares a pair of string operations: encrypting plain text and decrypting it back.
 */
namespace com.aldalin.brasalor.CryptoCore.StringEncryptors
{
    public interface IStringEncryptor
    {
        string EncryptString(string plainText);
        string DecryptString(string encryptedText);
    }
}
