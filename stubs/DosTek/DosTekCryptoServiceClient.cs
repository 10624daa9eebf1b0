// Stand-in for the DosTek cloud key-storage client (DosTekCryptoServiceClient): called members only. There is
// no cloud service here: CryptoServiceUrl names a local folder (path or file:// URL) that keeps one PKCS#12
// container per taxpayer, <Inn>(.p12|.pfx), opened with Pin. Signing is done with BouncyCastle: GOST R 34.10
// for GOST keys, PKCS#1 for RSA keys.
using System;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using StandIns;

namespace DosTekCryptoServiceClient
{
    public class DosTekCredentials
    {
        public string CryptoServiceUrl { get; set; }

        public string Inn { get; set; }

        public string Pin { get; set; }
    }

    public class DosTekSignDataResult
    {
        public byte[] Signature { get; set; }

        public X509Certificate2 Certificate { get; set; }
    }

    public class DosTekCryptoProvider
    {
        private readonly DosTekCredentials credentials;

        public DosTekCryptoProvider(DosTekCredentials credentials)
        {
            this.credentials = credentials;
        }

        public DosTekSignDataResult SignData(byte[] data)
        {
            var key = OpenKey();
            var algorithm = key.PrivateKey is ECPrivateKeyParameters ? "GOST3411WITHECGOST3410" : "SHA1WITHRSA";
            return Sign(key, SignerUtilities.GetSigner(algorithm), data);
        }

        public DosTekSignDataResult SignHash(byte[] hash)
        {
            var key = OpenKey();
            if (!(key.PrivateKey is ECPrivateKeyParameters))
                return Sign(key, SignerUtilities.GetSigner("NONEWITHRSA"), hash);
            // GOST R 34.10 signature of the hash as s || r, little-endian as the CryptoAPI gives it
            var signer = new ECGost3410Signer();
            signer.Init(true, key.PrivateKey);
            var rs = signer.GenerateSignature(hash);
            var signature = new byte[64];
            rs[1].ToByteArrayUnsigned().CopyTo(signature, 32 - rs[1].ToByteArrayUnsigned().Length);
            rs[0].ToByteArrayUnsigned().CopyTo(signature, 64 - rs[0].ToByteArrayUnsigned().Length);
            Array.Reverse(signature);
            return new DosTekSignDataResult { Signature = signature, Certificate = key.DotNetCertificate };
        }

        private static DosTekSignDataResult Sign(SoftKey key, ISigner signer, byte[] data)
        {
            signer.Init(true, key.PrivateKey);
            signer.BlockUpdate(data, 0, data.Length);
            return new DosTekSignDataResult { Signature = signer.GenerateSignature(), Certificate = key.DotNetCertificate };
        }

        private SoftKey OpenKey()
        {
            if (string.IsNullOrEmpty(credentials.CryptoServiceUrl))
                throw new InvalidOperationException("Crypto service address is not set");
            var folder = new Uri(credentials.CryptoServiceUrl, UriKind.RelativeOrAbsolute);
            var path = folder.IsAbsoluteUri && folder.IsFile ? folder.LocalPath : credentials.CryptoServiceUrl;
            return SoftKey.Load(SoftKey.FindContainer(path, credentials.Inn), credentials.Pin);
        }
    }
}

namespace DosTekCryptoServiceClient.Extensions
{
    public static class ByteArrayExtensions
    {
        public static string ToBase64String(this byte[] source)
        {
            return Convert.ToBase64String(source);
        }
    }
}
