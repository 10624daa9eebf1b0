/*
 * Lists two certificate usages, verification and decryption, as enum values.
 */
namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml
{
    public enum CertUsageType
    {
        Verification,
        Decryption
    }
}
