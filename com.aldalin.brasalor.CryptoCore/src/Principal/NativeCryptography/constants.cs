/*
 * Groups CryptoAPI numeric constants for use with CryptoApi: provider flags, provider and key
 * parameter ids, encoding types and error codes.
 */
using System;
using System.Security;

namespace com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography
{
    public class Constants
    {
        //*************************************************************************
        // Константы
        //*************************************************************************
        public const Int32 CpcspHashId = 0x801E;
        /// <summary>
        /// The value is negative because the flag has its top bit set and Int32 is signed; passed
        /// as an Int32 argument it still carries the same 32 bits.
        /// </summary>
        public const Int32 CRYPT_VERIFYCONTEXT = -268435456;
        public const Int32 CRYPT_MACHINE_KEYSET = 32;
        public const Int32 HP_HASHVAL = 2;
        public const Int32 PUBLICKEYBLOB = 6;
        /// <summary>
        /// ALG_CLASS_HASH | AlgSidHashCpcsp = 32768 + 30 = 0x801E, equal to CpcspHashId.
        /// Macros.GET_ALG_CLASS therefore puts that id in the hash class, where GetKeyNumber
        /// returns 0.
        /// </summary>
        private const Int32 ALG_CLASS_HASH = 32768;
        private const Int32 AlgSidHashCpcsp = 30;

        public const Int32 CRYPT_FIRST = 1;
        public const Int32 PP_ENUMCONTAINERS = 2;
        public const Int32 PP_SIGNATURE_PIN = 33;
        public const Int32 PP_VERSION = 5;
        public const Int32 KP_ALGID = 7;
        public const Int32 KP_CERTIFICATE = 26;
        public const Int32 X509_ASN_ENCODING = 1;
        public const Int32 PKCS_7_ASN_ENCODING = 65536;
        public const Int32 KP_KEYLEN = 9;

        //*************************************************************************
        // Ошибки
        //*************************************************************************
        public const Int32 NTE_BAD_SIGNATURE = -2146893818;

        /// <summary>
        /// Kept as UInt32 because 2148073497 exceeds Int32.MaxValue. To compare it with an int
        /// error code, cast one side in an unchecked context.
        /// </summary>
        public const UInt32 NTE_KEYSET_NOT_DEF = 2148073497;
    }
}
