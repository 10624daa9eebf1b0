/*
 * Groups CryptoAPI identifiers taken from Constants by their use. The GOST R 34.11 hash algorithm
 * ID and the hash, provider and key parameter codes are enums, while the acquire-context flags and
 * certificate encoding types are int constants.
 */
namespace com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography
{
    public enum AlgorithmIDs
    {
        CALG_GOST3411 = Constants.CpcspHashId
    }

    public enum HashParameters
    {
        HP_HASHVAL = Constants.HP_HASHVAL
    }

    public enum ProviderParameters
    {
        PP_ENUMCONTAINERS = Constants.PP_ENUMCONTAINERS,
        PP_VERSION = Constants.PP_VERSION,
        PP_SIGNATURE_PIN = Constants.PP_SIGNATURE_PIN
    }

    public enum KeyParameters
    {
        KP_ALGID = Constants.KP_ALGID,
        KP_KEYLEN = Constants.KP_KEYLEN,
        KP_CERTIFICATE = Constants.KP_CERTIFICATE
    }

    public static class CryptAcquireContextFlags
    {
        public const int CRYPT_VERIFYCONTEXT = Constants.CRYPT_VERIFYCONTEXT;
        public const int CRYPT_MACHINE_KEYSET = Constants.CRYPT_MACHINE_KEYSET;
    }

    /// <summary>
    /// CryptoAPI certificate and message calls commonly take these two encoding types OR-ed
    /// together.
    /// </summary>
    public static class CertEncoding
    {
        public const int X509_ASN_ENCODING = Constants.X509_ASN_ENCODING;
        public const int PKCS_7_ASN_ENCODING = Constants.PKCS_7_ASN_ENCODING;
    }
}
