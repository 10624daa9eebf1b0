/*
 * Three key verification outcomes; OK is the zero default.
 */
namespace com.aldalin.brasalor.CryptoCore.Keys {
    public enum KeyVerificationResult {
        OK,
        WrongSignature,
        WrongCertificate
    }
}
