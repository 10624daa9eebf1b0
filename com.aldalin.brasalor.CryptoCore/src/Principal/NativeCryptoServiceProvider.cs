/*
 * Wraps Windows CryptoAPI calls, made through CryptoApi, to hash, sign and verify data, to export
 * a key container's public key or certificate, and to read provider facts such as version, key
 * length and container names. Each public virtual method passes the stored settings to a private
 * static worker. Every worker opens its own provider context with GetProviderContext, creates any
 * hash or key handles it needs, and releases them in a finally block, so no native handle lives
 * past a call. Hashing and verification use a context opened with CRYPT_VERIFYCONTEXT. Signing and
 * key export open the configured container and pass the password as the signature PIN.
 * Verification first turns a certificate into an exported public-key blob, then imports that blob
 * to check a signature against a preset hash value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography;
using static com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography.Structs;

namespace com.aldalin.brasalor.CryptoCore.Principal
{
    /// <summary>
    /// Holds only connection settings and no native handles, so an instance carries no state
    /// between calls. The constructors are protected, so instances come from derived classes.
    /// </summary>
    public class NativeCryptoServiceProvider
    {
        private string ProviderName { get; set; }

        private int ProviderType { get; set; }

        /// <summary>
        /// When this is null, GetProviderContext passes a null container name to
        /// CryptAcquireContext.
        /// </summary>
        private string KeyContainerName { get; set; }

        /// <summary>
        /// When this is non-empty, it is sent to the provider as the signature PIN each time a
        /// context is opened.
        /// </summary>
        private string KeyContainerPassword { get; set; }

        /// <summary>
        /// When true, GetProviderContext adds CRYPT_MACHINE_KEYSET to the acquire flags.
        /// </summary>
        private bool UseMachineKeyStore { get; set; }

        /// <summary>
        /// Leaves the container name and password null, which suits hashing, verification and
        /// provider queries, since these open contexts without a container.
        /// </summary>
        protected NativeCryptoServiceProvider(string providerName, int providerType, bool useMachineKeyStore)
        {
            this.ProviderName = providerName;
            this.ProviderType = providerType;
            this.UseMachineKeyStore = useMachineKeyStore;
        }

        protected NativeCryptoServiceProvider(string providerName, int providerType, string containerName, string containerPassword, bool useMachineKeyStore) : this(providerName, providerType, useMachineKeyStore)
        {
            this.KeyContainerName = containerName;
            this.KeyContainerPassword = containerPassword;
        }

        #region Вычисление хэша

        /// <summary>
        /// Uses CRYPT_VERIFYCONTEXT, so no password is needed. The configured container name is
        /// still passed through to CryptAcquireContext.
        /// </summary>
        public virtual byte[] ComputeHash(byte[] sourceData)
        {
            return ComputeHash(this.ProviderName, this.ProviderType, this.KeyContainerName, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, sourceData, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Uses CryptoAPI's two-call pattern. The first CryptGetHashParam call, with a null buffer,
        /// reports the needed size in hashLength, and the second call fills a buffer of that size.
        /// A reported length of 0 is treated as failure rather than returning an empty array.
        /// </summary>
        private static byte[] ComputeHash(string providerName, int providerType, string keyContainerName, int flags, int algorithmId, byte[] sourceData, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, keyContainerName, null, flags, useMachineKeyStore);

            IntPtr hashContext = IntPtr.Zero;

            try
            {
                // The hash object is created in the provider context, so the context must stay
                // open until the hash handle is destroyed in the finally block.
                if (!CryptoApi.CryptCreateHash(providerContext, algorithmId, IntPtr.Zero, 0, ref hashContext))
                    throw new Win32Exception("Ошибка создания хэша");

                // sourceData must not be null, because its Length is read here before any native
                // call.
                if (!CryptoApi.CryptHashData(hashContext, sourceData, sourceData.Length, 0))
                    throw new Win32Exception("Произошла ошибка инициализации хэша данных");

                int hashLength = 0;

                if (!CryptoApi.CryptGetHashParam(hashContext, (int)HashParameters.HP_HASHVAL, null, ref hashLength, 0))
                    throw new Win32Exception("Произошла ошибка вычисления хэша данных");

                if (hashLength == 0)
                    throw new Win32Exception("Произошла ошибка вычисления хэша данных");

                byte[] hash = new byte[hashLength];

                if (!CryptoApi.CryptGetHashParam(hashContext, (int)HashParameters.HP_HASHVAL, hash, ref hashLength, 0))
                    throw new Win32Exception("Произошла ошибка вычисления хэша данных");

                return hash;
            }
            finally
            {
                // Hash handles are destroyed before the provider context that owns them is
                // released. Either helper skips a handle that is still IntPtr.Zero because an
                // earlier step threw.
                ReleaseHashContext(hashContext);

                ReleaseProviderContext(providerContext);
            }
        }

        #endregion

        #region Подпись данных

        /// <summary>
        /// Hashes sourceData with CALG_GOST3411 and then signs that hash with the container's key.
        /// See the static SignData for the two contexts this opens.
        /// </summary>
        public virtual byte[] SignData(byte[] sourceData)
        {
            return SignData(this.ProviderName, this.ProviderType, this.KeyContainerName, this.KeyContainerPassword, 0, (int)AlgorithmIDs.CALG_GOST3411, sourceData, this.UseMachineKeyStore);
        }

        /// <summary>
        /// hash must already be a complete hash value for CALG_GOST3411, because it is set directly
        /// as the hash object's value rather than computed from data.
        /// </summary>
        public virtual byte[] SignHash(byte[] hash)
        {
            return SignHash(this.ProviderName, this.ProviderType, this.KeyContainerName, this.KeyContainerPassword, 0, (int)AlgorithmIDs.CALG_GOST3411, hash, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Returns the certificate bytes stored with the container's user key. Its output is the
        /// input that VerifyData and VerifyHash expect.
        /// </summary>
        public virtual byte[] ExportPublicKeyCertificate()
        {
            return ExportPublicKeyCertificate(this.ProviderName, this.ProviderType, this.KeyContainerName, this.KeyContainerPassword, 0, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Returns the container key exported as a blob of type 6, the same kind
        /// ImportPublicKeyCertificate produces for verification.
        /// </summary>
        public virtual byte[] ExportPublicKey()
        {
            return ExportPublicKey(this.ProviderName, this.ProviderType, this.KeyContainerName, this.KeyContainerPassword, 0, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Opens two contexts one after the other. The hash is computed in a CRYPT_VERIFYCONTEXT
        /// context without the password, and only SignHash opens the container with the password.
        /// </summary>
        private static byte[] SignData(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, int algorithmId, byte[] sourceData, bool useMachineKeyStore)
        {
            byte[] hash = ComputeHash(providerName, providerType, keyContainerName, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, sourceData, useMachineKeyStore);

            return SignHash(providerName, providerType, keyContainerName, keyContainerPassword, flags, algorithmId, hash, useMachineKeyStore);
        }

        /// <summary>
        /// Instead of hashing data, this writes the given hash into a new hash object with
        /// HP_HASHVAL, then signs it with the container's user key. The signature length comes from
        /// a sizing call to CryptSignHash with a null buffer, followed by a second call that fills
        /// the buffer.
        /// </summary>
        private static byte[] SignHash(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, int algorithmId, byte[] hash, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, keyContainerName, keyContainerPassword, flags, useMachineKeyStore);

            IntPtr hashContext = IntPtr.Zero;

            IntPtr keyContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptCreateHash(providerContext, algorithmId, IntPtr.Zero, 0, ref hashContext))
                    throw new Win32Exception("Ошибка создания хэша");

                if (!CryptoApi.CryptSetHashParam(hashContext, (int)HashParameters.HP_HASHVAL, hash, 0))
                    throw new Win32Exception("Произошла ошибка задания параметров хэша");

                // Key spec 0 is passed here, and the actual key number for CryptSignHash is worked
                // out below from a key parameter.
                if (!CryptoApi.CryptGetUserKey(providerContext, 0, ref keyContext))
                    throw new Win32Exception("Произошла ошибка получения ключа");

                int size = 0;

                // Reads key parameter 7 with the same size-then-fill pattern. Only its first four
                // bytes are used below, so a returned size below 4 would make BitConverter.ToInt32
                // throw.
                if (!CryptoApi.CryptGetKeyParam(keyContext, 7, null, ref size, 0))
                    throw new Win32Exception("Произошла ошибка получения параметров ключа");

                byte[] buffer = new byte[size];

                if (!CryptoApi.CryptGetKeyParam(keyContext, 7, buffer, ref size, 0))
                    throw new Win32Exception("Произошла ошибка получения параметров ключа");

                int signLength = 0;

                // Macros.GetKeyNumber turns that four-byte value into the key number CryptSignHash
                // signs with.
                int keyNumber = Macros.GetKeyNumber(BitConverter.ToInt32(buffer, 0));

                if (!CryptoApi.CryptSignHash(hashContext, keyNumber, null, 0, null, ref signLength))
                    throw new Win32Exception("Произошла ошибка подписания хэша");

                byte[] signData = new byte[signLength];

                if (!CryptoApi.CryptSignHash(hashContext, keyNumber, null, 0, signData, ref signLength))
                    throw new Win32Exception("Произошла ошибка подписания хэша");

                return signData;
            }
            finally
            {
                // The release order is hash, then key, then provider, so the provider context,
                // which owns both handles, is released last.
                ReleaseHashContext(hashContext);

                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        #endregion

        #region Проверка подписи данных

        /// <summary>
        /// Turns publicKeyCertificate into a public-key blob, then hashes sourceData and checks
        /// signature against that hash. It returns false only for the single error code
        /// VerifyHashSignature maps to false, and throws for others.
        /// </summary>
        public virtual bool VerifyData(byte[] sourceData, byte[] signature, byte[] publicKeyCertificate)
        {
            byte[] publicKey = ImportPublicKeyCertificate(this.ProviderName, this.ProviderType, publicKeyCertificate, this.UseMachineKeyStore);

            return VerifyDataWithPublicKey(sourceData, signature, publicKey);
        }

        /// <summary>
        /// Like VerifyData, but hash must already be the CALG_GOST3411 value of the signed data.
        /// </summary>
        public virtual bool VerifyHash(byte[] hash, byte[] signature, byte[] publicKeyCertificate)
        {
            byte[] publicKey = ImportPublicKeyCertificate(this.ProviderName, this.ProviderType, publicKeyCertificate, this.UseMachineKeyStore);

            return VerifyHashWithPublicKey(hash, signature, publicKey);
        }

        private bool VerifyDataWithPublicKey(byte[] sourceData, byte[] signature, byte[] publicKey)
        {
            return VerifyDataSignature(this.ProviderName, this.ProviderType, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, sourceData, signature, publicKey, this.UseMachineKeyStore);
        }

        private bool VerifyHashWithPublicKey(byte[] hash, byte[] signature, byte[] publicKey)
        {
            return VerifyHashSignature(this.ProviderName, this.ProviderType, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, hash, signature, publicKey, this.UseMachineKeyStore);
        }

        /// <summary>
        /// The hash is always computed with CRYPT_VERIFYCONTEXT and CALG_GOST3411, and the same
        /// values are passed to VerifyHashSignature, whatever flags and algorithmId hold.
        /// </summary>
        private static bool VerifyDataSignature(string providerName, int providerType, int flags, int algorithmId, byte[] sourceData, byte[] signature, byte[] publicKey, bool useMachineKeyStore)
        {
            byte[] hash = ComputeHash(providerName, providerType, null, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, sourceData, useMachineKeyStore);

            return VerifyHashSignature(providerName, providerType, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, (int)AlgorithmIDs.CALG_GOST3411, hash, signature, publicKey, useMachineKeyStore);
        }

        /// <summary>
        /// Imports publicKey as a key blob, presets the hash object with the given hash value, and
        /// asks CryptVerifySignature to check signature against it. No key container is opened,
        /// only a context with null container and password.
        /// </summary>
        private static bool VerifyHashSignature(string providerName, int providerType, int flags, int algorithmId, byte[] hash, byte[] signature, byte[] publicKey, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, null, null, flags, useMachineKeyStore);

            IntPtr keyContext = IntPtr.Zero;

            IntPtr hashContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptImportKey(providerContext, publicKey, publicKey.Length, IntPtr.Zero, 0, ref keyContext))
                    throw new Win32Exception("Ошибка импрорта ключа");

                if (!CryptoApi.CryptCreateHash(providerContext, algorithmId, IntPtr.Zero, 0, ref hashContext))
                    throw new Win32Exception("Ошибка создания хэша");

                if (!CryptoApi.CryptSetHashParam(hashContext, (int)HashParameters.HP_HASHVAL, hash, 0))
                    throw new Win32Exception("Произошла ошибка задания параметров хэша");

                // signature must not be null, because its Length is read here.
                if (!CryptoApi.CryptVerifySignature(hashContext, signature, signature.Length, keyContext, null, 0))
                {
                    // The error code is read right after the failed call, before any other native
                    // call can change the last-error value.
                    int error = Marshal.GetLastWin32Error();

                    // This single error code means the signature did not match and yields false.
                    // Any other failure code becomes a Win32Exception carrying that code.
                    if (error == -2146893818)
                        return false;

                    throw new Win32Exception(error);
                }

                return true;
            }
            finally
            {
                ReleaseHashContext(hashContext);

                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        #endregion

        #region Работа с ключами

        /// <summary>
        /// Reads KP_CERTIFICATE from the container's user key with the size-then-fill pattern. If
        /// the key has no certificate stored, the CryptGetKeyParam call fails and this throws.
        /// </summary>
        private static byte[] ExportPublicKeyCertificate(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, keyContainerName, keyContainerPassword, flags, useMachineKeyStore);

            IntPtr keyContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptGetUserKey(providerContext, 0, ref keyContext))
                {
                    throw new Win32Exception("Произошла ошибка получения ключа");
                }

                int certificateLength = 0;

                if (!CryptoApi.CryptGetKeyParam(keyContext, (int)KeyParameters.KP_CERTIFICATE, null, ref certificateLength, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения сертификата открытого ключа");
                }

                byte[] certificate = new byte[certificateLength];

                if (!CryptoApi.CryptGetKeyParam(keyContext, (int)KeyParameters.KP_CERTIFICATE, certificate, ref certificateLength, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения сертификата открытого ключа");
                }

                return certificate;
            }
            finally
            {
                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        /// <summary>
        /// Exports the user key with blob type 6 and no wrapping key (IntPtr.Zero). The first
        /// CryptExportKey call sizes the buffer and the second fills it.
        /// </summary>
        private static byte[] ExportPublicKey(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, keyContainerName, keyContainerPassword, flags, useMachineKeyStore);

            IntPtr keyContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptGetUserKey(providerContext, 0, ref keyContext))
                {
                    throw new Win32Exception("Произошла ошибка получения ключа");
                }

                int keyLength = 0;

                if (!CryptoApi.CryptExportKey(keyContext, IntPtr.Zero, 6, 0, null, ref keyLength))
                {
                    throw new Win32Exception("Произошла ошибка экспорта ключа");
                }

                byte[] key = new byte[keyLength];

                if (!CryptoApi.CryptExportKey(keyContext, IntPtr.Zero, 6, 0, key, ref keyLength))
                {
                    throw new Win32Exception("Произошла ошибка экспорта ключа");
                }

                return key;
            }
            finally
            {
                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        /// <summary>
        /// Parses encoded certificate bytes, imports the certificate's SubjectPublicKeyInfo into a
        /// CRYPT_VERIFYCONTEXT context, and re-exports it as a type 6 blob. That is the form
        /// CryptImportKey in VerifyHashSignature takes.
        /// </summary>
        private static byte[] ImportPublicKeyCertificate(string providerName, int providerType, byte[] certificate, bool useMachineKeyStore)
        {
            // This is created before the try block, so a failure here throws with no other handle
            // yet open. certificate must not be null, because its Length is read.
            IntPtr certificateContext = CryptoApi.CertCreateCertificateContext(CertEncoding.X509_ASN_ENCODING | CertEncoding.PKCS_7_ASN_ENCODING, certificate, certificate.Length);

            if (certificateContext == IntPtr.Zero)
                throw new Win32Exception("Произошла ошибка при получении контекста открытого ключа");

            IntPtr providerContext = IntPtr.Zero;

            IntPtr keyContext = IntPtr.Zero;

            try
            {
                // The context is acquired inside the try, so the certificate context is still
                // freed if acquisition throws.
                providerContext = GetProviderContext(providerName, providerType, null, null, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, useMachineKeyStore);

                // Copies the native CERT_CONTEXT and the CERT_INFO it points to into managed
                // structures. These point into memory owned by certificateContext, so they are
                // used only before it is freed in the finally block.
                var certContext = (CERT_CONTEXT)Marshal.PtrToStructure(certificateContext, typeof(CERT_CONTEXT));

                var certInfo = (CERT_INFO)Marshal.PtrToStructure(certContext.pCertInfo, typeof(CERT_INFO));

                if (!CryptoApi.CryptImportPublicKeyInfo(providerContext, CertEncoding.X509_ASN_ENCODING | CertEncoding.PKCS_7_ASN_ENCODING, ref certInfo.SubjectPublicKeyInfo, ref keyContext))
                    throw new Win32Exception("Произошла ошибка импорта публичного ключа");

                int keyLength = 0;

                if (!CryptoApi.CryptExportKey(keyContext, IntPtr.Zero, 6, 0, null, ref keyLength))
                {
                    throw new Win32Exception("Произошла ошибка экспорта ключа");
                }

                byte[] key = new byte[keyLength];

                if (!CryptoApi.CryptExportKey(keyContext, IntPtr.Zero, 6, 0, key, ref keyLength))
                {
                    throw new Win32Exception("Произошла ошибка экспорта ключа");
                }

                return key;
            }
            finally
            {
                // The certificate context is freed first, while the key and provider context are
                // freed in the usual child-before-owner order.
                ReleaseCertificateContext(certificateContext);

                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        public virtual int GetKeySize()
        {
            return GetKeySize(this.ProviderName, this.ProviderType, this.KeyContainerName, this.KeyContainerPassword, 0, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Reads KP_KEYLEN from the container's user key and returns the first four bytes as an
        /// Int32, in machine byte order.
        /// </summary>
        private static int GetKeySize(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, keyContainerName, keyContainerPassword, flags, useMachineKeyStore);

            IntPtr keyContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptGetUserKey(providerContext, 0, ref keyContext))
                {
                    throw new Win32Exception("Произошла ошибка получения ключа");
                }

                int size = 0;

                if (!CryptoApi.CryptGetKeyParam(keyContext, (int)KeyParameters.KP_KEYLEN, null, ref size, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения размера ключа");
                }

                byte[] buffer = new byte[size];

                if (!CryptoApi.CryptGetKeyParam(keyContext, (int)KeyParameters.KP_KEYLEN, buffer, ref size, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения размера ключа");
                }

                return BitConverter.ToInt32(buffer, 0);
            }
            finally
            {
                ReleaseKeyContext(keyContext);

                ReleaseProviderContext(providerContext);
            }
        }

        #endregion

        #region Работа с криптопровайдером

        public virtual bool IsInstalled()
        {
            return IsCryptoProviderInstalled(this.ProviderName, this.ProviderType);
        }

        public virtual int GetCryptoProviderVersion()
        {
            return GetCryptoProviderVersion(this.ProviderName, this.ProviderType, this.UseMachineKeyStore);
        }

        /// <summary>
        /// Returns false only when CryptAcquireContext fails with the one error code checked below.
        /// Success, or a failure with any other code, returns true. A context that was opened is
        /// still released.
        /// </summary>
        private static bool IsCryptoProviderInstalled(string providerName, int providerType)
        {
            IntPtr providerContext = IntPtr.Zero;

            try
            {
                if (!CryptoApi.CryptAcquireContext(ref providerContext, null, providerName, providerType, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
                {
                    // The parameterless Win32Exception takes the last Win32 error, so its
                    // NativeErrorCode is the code left by the failed CryptAcquireContext.
                    if (new Win32Exception().NativeErrorCode == unchecked((int)0x80090019))
                        return false;
                }
            }
            finally
            {
                ReleaseProviderContext(providerContext);
            }

            return true;
        }

        /// <summary>
        /// Reads PP_VERSION with the size-then-fill pattern and returns its first four bytes as an
        /// Int32, in machine byte order.
        /// </summary>
        private static int GetCryptoProviderVersion(string providerName, int providerType, bool useMachineKeyStore)
        {
            IntPtr providerContext = GetProviderContext(providerName, providerType, null, null, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, useMachineKeyStore);

            try
            {
                int buffer = 0;

                if (!CryptoApi.CryptGetProvParam(providerContext, (int)ProviderParameters.PP_VERSION, null, ref buffer, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения версии криптопровайдера");
                }

                byte[] versionData = new byte[buffer];

                if (!CryptoApi.CryptGetProvParam(providerContext, (int)ProviderParameters.PP_VERSION, versionData, ref buffer, 0))
                {
                    throw new Win32Exception("Произошла ошибка получения версии криптопровайдера");
                }

                return BitConverter.ToInt32(versionData, 0);
            }
            finally
            {
                ReleaseProviderContext(providerContext);
            }
        }

        #endregion

        #region Прочие методы

        /// <summary>
        /// Opens a provider context and, when a password is given, sets it as PP_SIGNATURE_PIN. The
        /// caller owns the returned handle and must pass it to ReleaseProviderContext.
        /// </summary>
        private static IntPtr GetProviderContext(string providerName, int providerType, string keyContainerName, string keyContainerPassword, int flags, bool useMachineKeyStore)
        {
            if (useMachineKeyStore)
                flags |= CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET;

            IntPtr providerContext = IntPtr.Zero;

            // Because this throws on failure, callers can create their finally-protected handles
            // knowing the context is valid.
            if (!CryptoApi.CryptAcquireContext(ref providerContext, keyContainerName, providerName, providerType, flags))
                throw new Win32Exception("Произошла ошибка инициализации криптопровайдера '" + providerName + "'");

            if (keyContainerPassword.IsNotEmpty())
            {
                // The PIN is sent as ASCII bytes and must end in a terminating zero. For example,
                // "1234" becomes the five bytes 31 32 33 34 00.
                if (!keyContainerPassword.EndsWith("\0"))
                    keyContainerPassword += "\0";

                if (!CryptoApi.CryptSetProvParam(providerContext, (int)ProviderParameters.PP_SIGNATURE_PIN, Encoding.ASCII.GetBytes(keyContainerPassword), 0))
                {
                    // The context is released here because the exception means the caller never
                    // receives the handle.
                    ReleaseProviderContext(providerContext);
                    throw new Win32Exception("Произошла ошибка установки параметров криптопровайдера");
                }
            }

            return providerContext;
        }

        /// <summary>
        /// All four release helpers ignore IntPtr.Zero, so finally blocks can call them for handles
        /// never created.
        /// </summary>
        private static void ReleaseProviderContext(IntPtr providerContext)
        {
            if (providerContext != IntPtr.Zero)
            {
                CryptoApi.CryptReleaseContext(providerContext, 0);
            }
        }

        private static void ReleaseHashContext(IntPtr hashContext)
        {
            if (hashContext != IntPtr.Zero)
            {
                CryptoApi.CryptDestroyHash(hashContext);
            }
        }

        private static void ReleaseKeyContext(IntPtr keyContext)
        {
            if (keyContext != IntPtr.Zero)
            {
                CryptoApi.CryptDestroyKey(keyContext);
            }
        }

        private static void ReleaseCertificateContext(IntPtr certificateContext)
        {
            if (certificateContext != IntPtr.Zero)
            {
                CryptoApi.CertFreeCertificateContext(certificateContext);
            }
        }

        /// <summary>
        /// Lists container names from a CRYPT_VERIFYCONTEXT context by calling CryptGetProvParam
        /// with PP_ENUMCONTAINERS until it returns false. An empty list results if the first call
        /// fails.
        /// </summary>
        public List<string> GetContainers()
        {
            IntPtr providerContext = GetProviderContext(ProviderName, ProviderType, null, null, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, UseMachineKeyStore);

            List<string> ret = new List<string>();

            try
            {
                var data = new byte[1000];
                int datalen = 1000;

                // The flags value is 1 on the first call and 0 on each later call.
                int startValue = 1;

                while (CryptoApi.CryptGetProvParam(providerContext, (int)ProviderParameters.PP_ENUMCONTAINERS, data, ref datalen, startValue))
                {
                    startValue = 0x00;

                    // datalen is reset after each call because CryptGetProvParam overwrites it
                    // with the length it wrote.
                    datalen = 1000;

                    // Only the bytes before the first zero are decoded, so leftover bytes from a
                    // longer earlier name are ignored. For example, the bytes 'a','b',0,'c' give
                    // "ab".
                    ret.Add(Encoding.ASCII.GetString(data.TakeWhile(x => x != 0).ToArray()));
                }
            }
            finally
            {
                ReleaseProviderContext(providerContext);
            }

            return ret;
        }

        #endregion
    }
}
