/*
 * Declares P/Invoke entry points into the Windows CryptoAPI in advapi32.dll and the certificate
 * functions in crypt32.dll, so managed code can drive a native cryptographic provider directly. A
 * caller first acquires a provider handle and then derives hash and key handles from it. Each
 * handle is a raw IntPtr that the runtime does not track, so it must be freed with its matching
 * destroy or release call, the context last. Every import sets SetLastError, so after a false or
 * zero return Marshal.GetLastWin32Error gives the native error code; Constants holds some of these
 * codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography
{
    /// <summary>
    /// CryptAcquireContext below uses CharSet.Auto, so on current Windows the runtime binds it to
    /// the Unicode CryptAcquireContextW and passes pszContainer and pszProvider as wide strings.
    /// The handle it writes into hProv is what the hash, key and provider-parameter calls here
    /// take, and it must finally go to CryptReleaseContext.
    /// </summary>
    public class CryptoApi
    {
	    // Импортируем функции
	    [DllImport(dllName: "advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptAcquireContext")]
		public static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, Int32 dwProvType, Int32 dwFlags);

        /// <summary>
        /// The hash handle written to phHash belongs to hProv's provider. Pass IntPtr.Zero for hKey
        /// with a non-keyed hash, and free the handle with CryptDestroyHash before releasing the
        /// context.
        /// </summary>
        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptCreateHash")]
        public static extern bool CryptCreateHash(IntPtr hProv, Int32 algid, IntPtr hKey, Int32 dwFlags, ref IntPtr phHash);

        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptDestroyKey")]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        /// <summary>
        /// Like the other calls here that take a byte[] and a ref length, this can first be called
        /// with a null buffer to learn the needed size in pdwDataLen, then again with a buffer of
        /// that size; on return the length holds the bytes written.
        /// </summary>
        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptExportKey")]
        public static extern bool CryptExportKey(IntPtr hKey, IntPtr hExpKey, Int32 dwBlobType, Int32 dwFlags, byte[] pbData, ref Int32 pdwDataLen);

        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptGenKey")]
        public static extern bool CryptGenKey(IntPtr hProv, Int32 algid, Int32 dwFlags, ref IntPtr phKey);

        /// <summary>
        /// With dwParam set to HP_HASHVAL from Constants this reads the finished hash value, after
        /// which the provider refuses further CryptHashData calls on the same handle.
        /// </summary>
        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptGetHashParam")]
        public static extern bool CryptGetHashParam(IntPtr hHash, Int32 dwParam, byte[] pbData, ref Int32 pdwDataLen, Int32 dwFlags);

        [DllImport(dllName: "Advapi32.dll", EntryPoint = "CryptGetUserKey", SetLastError = true)]
        public static extern bool CryptGetUserKey(IntPtr hProv, Int32 dwKeySpec, ref IntPtr phUserKey);

        /// <summary>
        /// dwDataLen is used as given rather than taken from pbData.Length, so it must not exceed
        /// the array.
        /// </summary>
        [DllImport(dllName: "Advapi32.dll", EntryPoint = "CryptHashData", SetLastError = true)]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, Int32 dwDataLen, Int32 dwFlags);

        [DllImport(dllName: "advapi32.dll", EntryPoint = "CryptImportKey", SetLastError = true)]
        public static extern bool CryptImportKey(IntPtr hProv, byte[] pbData, Int32 dwDataLen, IntPtr hPubKey, Int32 dwFlags, ref IntPtr phKey);

        [DllImport(dllName: "advapi32.dll", EntryPoint = "CryptReleaseContext", SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, Int32 dwFlags);

        [DllImport(dllName: "advapi32.dll", SetLastError = true, EntryPoint = "CryptSetHashParam")]
        public static extern bool CryptSetHashParam(IntPtr hHash, Int32 dwParam, byte[] pbData, Int32 dwFlags);

        /// <summary>
        /// With PP_ENUMCONTAINERS the first call passes CRYPT_FIRST and later calls pass 0. Each
        /// call fills pbData with the next container name until the call returns false.
        /// </summary>
        [DllImport(dllName: "advapi32.dll", EntryPoint = "CryptGetProvParam", SetLastError = true)]
        public static extern bool CryptGetProvParam(IntPtr hProv, Int32 dwParam, [In] [Out] byte[] pbData, ref Int32 dwDataLen, Int32 dwFlags);

        [DllImport(dllName: "Advapi32.dll", EntryPoint = "CryptSetProvParam", SetLastError = true)]
        public static extern bool CryptSetProvParam(IntPtr hProv, Int32 dwParam, byte[] pbData, Int32 dwFlags);

        /// <summary>
        /// dwKeySpec selects which container key signs, such as the values Macros.GetKeyNumber
        /// returns; sDescription is normally passed as null.
        /// </summary>
        [DllImport(dllName: "Advapi32.dll", SetLastError = true, EntryPoint = "CryptSignHash")]
        public static extern bool CryptSignHash(IntPtr hHash, Int32 dwKeySpec, String sDescription, Int32 dwFlags, byte[] pbSignature, ref Int32 pdwSigLen);

        /// <summary>
        /// A false return with last error NTE_BAD_SIGNATURE means the signature did not match;
        /// other errors mean the call itself failed.
        /// </summary>
        [DllImport(dllName: "advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptVerifySignature")]
        public static extern bool CryptVerifySignature(IntPtr hHash, byte[] pbSignature, Int32 dwSigLen, IntPtr hPubKey, String sDescription, Int32 dwFlags);

        [DllImport(dllName: "advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptDestroyHash")]
        public static extern bool CryptDestroyHash(IntPtr hHash);

        [DllImport(dllName: "advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptGetKeyParam")]
        public static extern bool CryptGetKeyParam(IntPtr hKey, Int32 dwParam, byte[] pbData, ref Int32 pdwDataLen, Int32 dwFlags);

        /// <summary>
        /// Builds a key handle in phKey from the structure, whose Structs layout must match the
        /// native CERT_PUBLIC_KEY_INFO; free the handle with CryptDestroyKey.
        /// </summary>
        [DllImport(dllName: "crypt32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptImportPublicKeyInfo")]
        public static extern bool CryptImportPublicKeyInfo(IntPtr hCryptProv, Int32 dwCertEncodingType, ref Structs.CERT_PUBLIC_KEY_INFO pInfo, ref IntPtr phKey);

        /// <summary>
        /// Signals failure with IntPtr.Zero rather than false. A non-zero result is a native
        /// context for the encoded certificate and must be freed with CertFreeCertificateContext.
        /// </summary>
        [DllImport(dllName: "crypt32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CertCreateCertificateContext")]
        public static extern IntPtr CertCreateCertificateContext(Int32 dwCertEncodingType, Byte[] pbCertEncoded, Int32 cbCertEncoded);

        [DllImport(dllName: "crypt32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CertFreeCertificateContext")]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

		/// <summary>
		/// Second overload of the same entry point with unsigned arguments; the compiler picks it
		/// when the call passes UInt32 values and the Int32 one otherwise.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "CryptGetKeyParam")]
		public static extern bool CryptGetKeyParam(IntPtr hKey, UInt32 dwParam, byte[] pbData, ref UInt32 pdwDataLen, UInt32 dwFlags);

	}
}
