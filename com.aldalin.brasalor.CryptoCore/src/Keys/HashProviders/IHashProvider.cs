/*
 * Contract for hashing a byte array into a string result.
 */
namespace com.aldalin.brasalor.CryptoCore.Keys.HashProviders
{
    public interface IHashProvider
    {
        string ComputeHash(byte[] sourceBytes);
    }
}
