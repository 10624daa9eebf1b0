// Stand-in for the Windows CryptoAPI (advapi32/crypt32), managed part: the native library of this folder
// hands each call here. Keys live in PKCS#12 containers <store>/<container>.p12 opened with the PIN set by
// PP_SIGNATURE_PIN; the store is the folder named by the CRYPTOAPI_KEYSTORE environment variable (default:
// KeyStore beside this assembly). Hashes are GOST R 34.11-94, signatures GOST R 34.10-2001 (little-endian,
// as the CryptoAPI gives them) or PKCS#1 for RSA keys, all through BouncyCastle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace CryptoApiStandIn
{
    public static class Bootstrap
    {
        private static readonly List<Delegate> Alive = new List<Delegate>();

        public static void Register(IntPtr table)
        {
            var functions = new Delegate[]
            {
                new Fn5(Api.CryptAcquireContext), new Fn5(Api.CryptCreateHash), new Fn1(Api.CryptDestroyKey), new Fn6(Api.CryptExportKey),
                new Fn5(Api.CryptGetHashParam), new Fn3(Api.CryptGetUserKey), new Fn4(Api.CryptHashData), new Fn6(Api.CryptImportKey),
                new Fn2(Api.CryptReleaseContext), new Fn4(Api.CryptSetHashParam), new Fn5(Api.CryptGetProvParam), new Fn4(Api.CryptSetProvParam),
                new Fn6(Api.CryptSignHash), new Fn6(Api.CryptVerifySignature), new Fn1(Api.CryptDestroyHash), new Fn5(Api.CryptGetKeyParam),
                new Fn4(Api.CryptImportPublicKeyInfo), new FnContext(Api.CertCreateCertificateContext), new Fn1(Api.CertFreeCertificateContext)
            };
            Alive.AddRange(functions);
            for (var i = 0; i < functions.Length; i++)
                Marshal.WriteIntPtr(table, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(functions[i]));
            Delegate lastError = new FnError(() => Api.LastError);
            Alive.Add(lastError);
            Marshal.WriteIntPtr(table, 20 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(lastError));
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn1(IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn2(IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn3(IntPtr a, IntPtr b, IntPtr c);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn4(IntPtr a, IntPtr b, IntPtr c, IntPtr d);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn5(IntPtr a, IntPtr b, IntPtr c, IntPtr d, IntPtr e);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Fn6(IntPtr a, IntPtr b, IntPtr c, IntPtr d, IntPtr e, IntPtr f);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr FnContext(IntPtr a, IntPtr b, IntPtr c);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int FnError();
    }

    internal static class Api
    {
        private const int GostProviderType = 75, CalgGost3411 = 0x801E, CalgGost3410 = 0x2E23, CryptVerifyContext = unchecked((int)0xF0000000);
        private const int NteBadSignature = unchecked((int)0x80090006), NteBadKeyset = unchecked((int)0x80090016),
            NteProvTypeNotDef = unchecked((int)0x80090017), NteBadAlgId = unchecked((int)0x80090008), NteBadType = unchecked((int)0x8009000A),
            ErrorMoreData = 234, ErrorNoMoreItems = 259, ErrorInvalidHandle = 6;

        [ThreadStatic] internal static int LastError;

        private class Provider { public string Container; public string Pin; public int Enumerated; }
        private class Hash { public Provider Provider; public readonly MemoryStream Data = new MemoryStream(); public byte[] Value; }
        private class Key { public AsymmetricKeyParameter Public; public AsymmetricKeyParameter Private; public byte[] Certificate; }

        private static readonly Dictionary<long, object> Handles = new Dictionary<long, object>();
        private static readonly Dictionary<long, List<IntPtr>> Contexts = new Dictionary<long, List<IntPtr>>();
        private static long nextHandle = 0x1000;

        private static string Store
        {
            get
            {
                return Environment.GetEnvironmentVariable("CRYPTOAPI_KEYSTORE")
                       ?? Path.Combine(Path.GetDirectoryName(typeof(Api).Assembly.Location), "KeyStore");
            }
        }

        private static int Fail(int error) { LastError = error; return 0; }
        private static int Ok() { LastError = 0; return 1; }

        private static IntPtr NewHandle(object value)
        {
            lock (Handles) { Handles[++nextHandle] = value; return new IntPtr(nextHandle); }
        }

        private static T Get<T>(IntPtr handle) where T : class
        {
            lock (Handles) { object value; return Handles.TryGetValue(handle.ToInt64(), out value) ? value as T : null; }
        }

        private static int Release(IntPtr handle)
        {
            lock (Handles) { return Handles.Remove(handle.ToInt64()) ? Ok() : Fail(ErrorInvalidHandle); }
        }

        /// <summary>Reads a name given as 8-bit or UTF-16 text.</summary>
        private static string ReadName(IntPtr text)
        {
            if (text == IntPtr.Zero) return null;
            return Marshal.ReadByte(text, 1) == 0 && Marshal.ReadByte(text) != 0 ? Marshal.PtrToStringUni(text) : Marshal.PtrToStringAnsi(text);
        }

        /// <summary>Gives a value the CryptoAPI way: the length alone when no buffer is passed, ERROR_MORE_DATA when it is too small.</summary>
        private static int Output(byte[] value, IntPtr buffer, IntPtr length)
        {
            var room = Marshal.ReadInt32(length);
            Marshal.WriteInt32(length, value.Length);
            if (buffer == IntPtr.Zero) return Ok();
            if (room < value.Length) return Fail(ErrorMoreData);
            Marshal.Copy(value, 0, buffer, value.Length);
            return Ok();
        }

        private static byte[] Input(IntPtr buffer, int length)
        {
            var value = new byte[length];
            Marshal.Copy(buffer, value, 0, length);
            return value;
        }

        public static int CryptAcquireContext(IntPtr phProv, IntPtr container, IntPtr provider, IntPtr type, IntPtr flags)
        {
            // Only provider type 75 is accepted, and the provider name is never read. The
            // CryptoAPI accepts any registered provider type and looks the provider up by name and
            // type.
            if (type.ToInt32() != GostProviderType) return Fail(NteProvTypeNotDef);
            var name = ReadName(container);
            if ((flags.ToInt32() & CryptVerifyContext) != CryptVerifyContext && (name == null || !File.Exists(Path.Combine(Store, name + ".p12"))))
                return Fail(NteBadKeyset);
            Marshal.WriteIntPtr(phProv, NewHandle(new Provider { Container = name }));
            return Ok();
        }

        public static int CryptReleaseContext(IntPtr hProv, IntPtr flags) { return Release(hProv); }

        public static int CryptSetProvParam(IntPtr hProv, IntPtr param, IntPtr data, IntPtr flags)
        {
            var provider = Get<Provider>(hProv);
            if (provider == null) return Fail(ErrorInvalidHandle);
            // Only PP_SIGNATURE_PIN (33) is taken here. Any other parameter fails with
            // NTE_BAD_TYPE, whereas the CryptoAPI accepts many more provider parameters.
            if (param.ToInt32() != 33) return Fail(NteBadType);
            provider.Pin = Marshal.PtrToStringAnsi(data);
            return Ok();
        }

        public static int CryptGetProvParam(IntPtr hProv, IntPtr param, IntPtr data, IntPtr length, IntPtr flags)
        {
            var provider = Get<Provider>(hProv);
            if (provider == null) return Fail(ErrorInvalidHandle);
            switch (param.ToInt32())
            {
                case 5: // PP_VERSION
                    // The stub always reports one fixed version, whereas the CryptoAPI reports the
                    // version of the provider in use.
                    return Output(BitConverter.GetBytes(0x0400), data, length);
                case 2: // PP_ENUMCONTAINERS
                    if ((flags.ToInt32() & 1) != 0) provider.Enumerated = 0;
                    var containers = Directory.Exists(Store) ? Directory.GetFiles(Store, "*.p12").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x).ToArray() : new string[0];
                    if (provider.Enumerated >= containers.Length) return Fail(ErrorNoMoreItems);
                    return Output(Encoding.ASCII.GetBytes(containers[provider.Enumerated++] + "\0"), data, length);
                default:
                    return Fail(NteBadType);
            }
        }

        public static int CryptCreateHash(IntPtr hProv, IntPtr algid, IntPtr hKey, IntPtr flags, IntPtr phHash)
        {
            var provider = Get<Provider>(hProv);
            if (provider == null) return Fail(ErrorInvalidHandle);
            if (algid.ToInt32() != CalgGost3411) return Fail(NteBadAlgId);
            Marshal.WriteIntPtr(phHash, NewHandle(new Hash { Provider = provider }));
            return Ok();
        }

        public static int CryptHashData(IntPtr hHash, IntPtr data, IntPtr length, IntPtr flags)
        {
            var hash = Get<Hash>(hHash);
            if (hash == null) return Fail(ErrorInvalidHandle);
            var bytes = Input(data, length.ToInt32());
            // Data is still accepted after the value has been read, but HashValue keeps its first
            // result. The CryptoAPI instead rejects CryptHashData once the hash value has been
            // taken.
            hash.Data.Write(bytes, 0, bytes.Length);
            return Ok();
        }

        public static int CryptSetHashParam(IntPtr hHash, IntPtr param, IntPtr data, IntPtr flags)
        {
            var hash = Get<Hash>(hHash);
            if (hash == null) return Fail(ErrorInvalidHandle);
            if (param.ToInt32() != 2) return Fail(NteBadType);
            hash.Value = Input(data, 32);
            return Ok();
        }

        public static int CryptGetHashParam(IntPtr hHash, IntPtr param, IntPtr data, IntPtr length, IntPtr flags)
        {
            var hash = Get<Hash>(hHash);
            if (hash == null) return Fail(ErrorInvalidHandle);
            if (param.ToInt32() != 2) return Fail(NteBadType);
            return Output(HashValue(hash), data, length);
        }

        public static int CryptDestroyHash(IntPtr hHash) { return Release(hHash); }

        private static byte[] HashValue(Hash hash)
        {
            if (hash.Value == null)
            {
                var digest = new Gost3411Digest();
                var data = hash.Data.ToArray();
                digest.BlockUpdate(data, 0, data.Length);
                hash.Value = new byte[32];
                digest.DoFinal(hash.Value, 0);
            }
            return hash.Value;
        }

        public static int CryptGetUserKey(IntPtr hProv, IntPtr keySpec, IntPtr phKey)
        {
            var provider = Get<Provider>(hProv);
            if (provider == null) return Fail(ErrorInvalidHandle);
            try
            {
                // keySpec is ignored, so every call opens the container's one key. The CryptoAPI
                // tells the exchange key and the signature key apart.
                var key = OpenContainer(provider);
                Marshal.WriteIntPtr(phKey, NewHandle(key));
                return Ok();
            }
            catch (Exception)
            {
                return Fail(NteBadKeyset);
            }
        }

        private static Key OpenContainer(Provider provider)
        {
            var container = StandIns.SoftKey.Load(Path.Combine(Store, provider.Container + ".p12"), (provider.Pin ?? "").TrimEnd('\0'));
            return new Key { Private = container.PrivateKey, Public = container.Certificate.GetPublicKey(), Certificate = container.Certificate.GetEncoded() };
        }

        public static int CryptGetKeyParam(IntPtr hKey, IntPtr param, IntPtr data, IntPtr length, IntPtr flags)
        {
            var key = Get<Key>(hKey);
            if (key == null) return Fail(ErrorInvalidHandle);
            switch (param.ToInt32())
            {
                case 7: // KP_ALGID
                    // The GOST algorithm id is returned for RSA keys too, whereas the CryptoAPI
                    // reports the algorithm of the key itself.
                    return Output(BitConverter.GetBytes(CalgGost3410), data, length);
                case 9: // KP_KEYLEN
                    var rsa = key.Public as RsaKeyParameters;
                    return Output(BitConverter.GetBytes(rsa != null ? rsa.Modulus.BitLength : 512), data, length);
                case 26: // KP_CERTIFICATE
                    return key.Certificate == null ? Fail(NteBadKeyset) : Output(key.Certificate, data, length);
                default:
                    return Fail(NteBadType);
            }
        }

        public static int CryptExportKey(IntPtr hKey, IntPtr hExpKey, IntPtr blobType, IntPtr flags, IntPtr data, IntPtr length)
        {
            var key = Get<Key>(hKey);
            if (key == null) return Fail(ErrorInvalidHandle);
            // The CryptoAPI's PUBLICKEYBLOB starts with a BLOBHEADER and holds no DER. hExpKey and
            // flags are ignored here.
            if (blobType.ToInt32() != 6) return Fail(NteBadType); // PUBLICKEYBLOB: here the DER SubjectPublicKeyInfo
            return Output(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(key.Public).GetEncoded(), data, length);
        }

        public static int CryptImportKey(IntPtr hProv, IntPtr data, IntPtr length, IntPtr hPubKey, IntPtr flags, IntPtr phKey)
        {
            try
            {
                // The bytes are read as a DER SubjectPublicKeyInfo, not as a CryptoAPI key blob,
                // and hProv is never looked up.
                var key = new Key { Public = PublicKeyFactory.CreateKey(Input(data, length.ToInt32())) };
                Marshal.WriteIntPtr(phKey, NewHandle(key));
                return Ok();
            }
            catch (Exception)
            {
                return Fail(NteBadType);
            }
        }

        public static int CryptDestroyKey(IntPtr hKey) { return Release(hKey); }

        public static int CryptSignHash(IntPtr hHash, IntPtr keySpec, IntPtr description, IntPtr flags, IntPtr signature, IntPtr length)
        {
            var hash = Get<Hash>(hHash);
            if (hash == null) return Fail(ErrorInvalidHandle);
            Key key;
            try
            {
                key = OpenContainer(hash.Provider);
            }
            catch (Exception)
            {
                return Fail(NteBadKeyset);
            }
            var rsa = key.Private as RsaKeyParameters;
            if (signature == IntPtr.Zero)
                return Output(new byte[rsa != null ? rsa.Modulus.BitLength / 8 : 64], signature, length);
            return Output(Sign(key.Private, HashValue(hash)), signature, length);
        }

        public static int CryptVerifySignature(IntPtr hHash, IntPtr signature, IntPtr length, IntPtr hPubKey, IntPtr description, IntPtr flags)
        {
            var hash = Get<Hash>(hHash);
            var key = Get<Key>(hPubKey);
            if (hash == null || key == null) return Fail(ErrorInvalidHandle);
            return Verify(key.Public, HashValue(hash), Input(signature, length.ToInt32())) ? Ok() : Fail(NteBadSignature);
        }

        private static byte[] Sign(AsymmetricKeyParameter key, byte[] hash)
        {
            if (key is RsaKeyParameters)
            {
                // NONEWITHRSA signs the bare hash and gives the signature big-endian. The
                // CryptoAPI puts the hash algorithm's identifier in front unless CRYPT_NOHASHOID
                // is set, and gives RSA signatures little-endian.
                var signer = SignerUtilities.GetSigner("NONEWITHRSA");
                signer.Init(true, key);
                signer.BlockUpdate(hash, 0, hash.Length);
                return signer.GenerateSignature();
            }
            var gost = new ECGost3410Signer();
            gost.Init(true, key);
            var rs = gost.GenerateSignature(hash);
            var value = new byte[64];
            var s = rs[1].ToByteArrayUnsigned();
            var r = rs[0].ToByteArrayUnsigned();
            Array.Copy(s, 0, value, 32 - s.Length, s.Length);
            Array.Copy(r, 0, value, 64 - r.Length, r.Length);
            Array.Reverse(value);
            return value;
        }

        private static bool Verify(AsymmetricKeyParameter key, byte[] hash, byte[] signature)
        {
            if (key is RsaKeyParameters)
            {
                var signer = SignerUtilities.GetSigner("NONEWITHRSA");
                signer.Init(false, key);
                signer.BlockUpdate(hash, 0, hash.Length);
                return signer.VerifySignature(signature);
            }
            if (signature.Length != 64) return false;
            var value = (byte[])signature.Clone();
            Array.Reverse(value);
            var gost = new ECGost3410Signer();
            gost.Init(false, key);
            return gost.VerifySignature(hash, new BigInteger(1, value, 32, 32), new BigInteger(1, value, 0, 32));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Blob { public int cbData; public IntPtr pbData; }

        [StructLayout(LayoutKind.Sequential)]
        private struct PublicKeyInfo { public IntPtr pszObjId; public Blob Parameters; public Blob PublicKey; public int cUnusedBits; }

        [StructLayout(LayoutKind.Sequential)]
        private struct CertInfo
        {
            public int dwVersion; public Blob SerialNumber; public IntPtr SignatureAlgorithmObjId; public Blob SignatureAlgorithmParameters;
            public Blob Issuer; public long NotBefore; public long NotAfter; public Blob Subject; public PublicKeyInfo SubjectPublicKeyInfo;
            public Blob IssuerUniqueId; public Blob SubjectUniqueId; public int cExtension; public IntPtr rgExtension;
        }

        /// <summary>CERT_CONTEXT followed by the CERT_INFO it points at, filled with the encoded certificate and its public key info.</summary>
        public static IntPtr CertCreateCertificateContext(IntPtr encoding, IntPtr data, IntPtr length)
        {
            try
            {
                var encoded = Input(data, length.ToInt32());
                var info = new X509CertificateParser().ReadCertificate(encoded).CertificateStructure.SubjectPublicKeyInfo;
                var allocated = new List<IntPtr>();
                Func<byte[], IntPtr> copy = bytes => { var p = Marshal.AllocHGlobal(Math.Max(bytes.Length, 1)); Marshal.Copy(bytes, 0, p, bytes.Length); allocated.Add(p); return p; };
                var parameters = info.Algorithm.Parameters == null ? new byte[0] : info.Algorithm.Parameters.ToAsn1Object().GetEncoded();
                var keyBits = info.PublicKey.GetBytes();
                var ptr = IntPtr.Size;
                var certInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertInfo)));
                allocated.Add(certInfo);
                // Only the public key info of CERT_INFO is filled in. Version, serial number,
                // issuer, subject and validity stay zero, while the CryptoAPI decodes all of them
                // from the certificate.
                Marshal.StructureToPtr(new CertInfo
                {
                    SubjectPublicKeyInfo = new PublicKeyInfo
                    {
                        pszObjId = copy(Encoding.ASCII.GetBytes(info.Algorithm.Algorithm.Id + "\0")),
                        Parameters = new Blob { cbData = parameters.Length, pbData = copy(parameters) },
                        PublicKey = new Blob { cbData = keyBits.Length, pbData = copy(keyBits) }
                    }
                }, certInfo, false);
                var context = Marshal.AllocHGlobal(5 * ptr);
                Marshal.WriteIntPtr(context, 0, new IntPtr(encoding.ToInt32()));
                Marshal.WriteIntPtr(context, ptr, copy(encoded));
                Marshal.WriteIntPtr(context, 2 * ptr, new IntPtr(encoded.Length));
                Marshal.WriteIntPtr(context, 3 * ptr, certInfo);
                Marshal.WriteIntPtr(context, 4 * ptr, IntPtr.Zero);
                allocated.Add(context);
                lock (Contexts) Contexts[context.ToInt64()] = allocated;
                LastError = 0;
                return context;
            }
            catch (Exception)
            {
                LastError = NteBadType;
                return IntPtr.Zero;
            }
        }

        public static int CertFreeCertificateContext(IntPtr context)
        {
            List<IntPtr> allocated;
            lock (Contexts)
            {
                // An unknown context fails here, whereas the CryptoAPI's
                // CertFreeCertificateContext always returns nonzero.
                if (!Contexts.TryGetValue(context.ToInt64(), out allocated)) return Fail(ErrorInvalidHandle);
                Contexts.Remove(context.ToInt64());
            }
            // All memory is freed at once, with no reference count, unlike the CryptoAPI, which
            // frees a context only when its last reference is released.
            allocated.ForEach(Marshal.FreeHGlobal);
            return Ok();
        }

        public static int CryptImportPublicKeyInfo(IntPtr hProv, IntPtr encoding, IntPtr pInfo, IntPtr phKey)
        {
            try
            {
                var info = (PublicKeyInfo)Marshal.PtrToStructure(pInfo, typeof(PublicKeyInfo));
                var oid = new DerObjectIdentifier(Marshal.PtrToStringAnsi(info.pszObjId));
                var parameters = info.Parameters.cbData == 0 ? null : Asn1Object.FromByteArray(Input(info.Parameters.pbData, info.Parameters.cbData));
                var spki = new SubjectPublicKeyInfo(new AlgorithmIdentifier(oid, parameters), Input(info.PublicKey.pbData, info.PublicKey.cbData));
                Marshal.WriteIntPtr(phKey, NewHandle(new Key { Public = PublicKeyFactory.CreateKey(spki) }));
                return Ok();
            }
            catch (Exception)
            {
                return Fail(NteBadType);
            }
        }
    }
}
