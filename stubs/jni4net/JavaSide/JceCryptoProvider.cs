// Stand-in for the Java class kz.aldalin.jce.provider.JceCryptoProvider: signs and verifies with the key
// container KeystorePath/DefaultKeyUID(.p12|.pfx) through BouncyCastle and .NET (StandIns.SoftKey).
using System;
using System.IO;
using System.Linq;
using System.Text;
using StandIns;

namespace jvm.kz.aldalin.jce.provider
{
    internal class JceCryptoProvider
    {
        private CryptoParameters parameters;
        private SoftKey key;

        public void init(CryptoParameters cryptoParameters)
        {
            parameters = cryptoParameters;
            key = SoftKey.Load(SoftKey.FindContainer(parameters.getKeystorePath(), parameters.getDefaultKeyUID()), parameters.getDefaultPIN());
        }

        public string getVersion()
        {
            return "1.0";
        }

        public string getProviderVersion()
        {
            return parameters.getProvider() + " 1.0";
        }

        public string signXml(string xml)
        {
            return key.SignXml(xml);
        }

        public string getHash(string data)
        {
            return Convert.ToBase64String(Org.BouncyCastle.Security.DigestUtilities.CalculateDigest("SHA-256", Encoding.UTF8.GetBytes(data)));
        }

        public bool verifyXml(string xml)
        {
            return SoftKey.VerifyXml(xml) != null;
        }

        public string signData(string data)
        {
            return Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(data)));
        }

        public bool verifyData(string data, string signature)
        {
            return verifyData(data, signature, Convert.ToBase64String(key.Certificate.GetEncoded()));
        }

        public bool verifyData(string data, string signature, string certificate)
        {
            return SoftKey.VerifyData(Encoding.UTF8.GetBytes(data), Convert.FromBase64String(signature), Convert.FromBase64String(certificate));
        }

        public bool verifyData(string data, string signature, string certificate, int flags)
        {
            return verifyData(data, signature, certificate);
        }

        public bool checkPassword(CryptoParameters cryptoParameters, string password)
        {
            try
            {
                SoftKey.Load(SoftKey.FindContainer(cryptoParameters.getKeystorePath(), cryptoParameters.getDefaultKeyUID()), password);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public string[] getContainers()
        {
            return Directory.GetFiles(parameters.getKeystorePath(), "*.p12").Concat(Directory.GetFiles(parameters.getKeystorePath(), "*.pfx"))
                .Select(Path.GetFileNameWithoutExtension).ToArray();
        }

        public void resetPassword(string password)
        {
            parameters.setDefaultPIN(password);
            init(parameters);
        }

        public byte[] exportDefaultCertificate()
        {
            return key.Certificate.GetEncoded();
        }

        /// <summary>0 when valid now; 40 outside its validity period; 20 when no certificate of CAStorePath issued it.</summary>
        public int verifyCertificate(byte[] certificate)
        {
            var x509 = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate);
            if (!x509.IsValidNow)
                return 40;
            var caPath = parameters.getCAStorePath();
            if (string.IsNullOrEmpty(caPath) || !Directory.Exists(caPath))
                return 0;
            foreach (var file in Directory.GetFiles(caPath, "*.cer"))
            {
                try
                {
                    x509.Verify(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(File.ReadAllBytes(file)).GetPublicKey());
                    return 0;
                }
                catch (Exception)
                {
                }
            }
            return 20;
        }

        public string[] getAliasesList()
        {
            return getContainers();
        }
    }
}
