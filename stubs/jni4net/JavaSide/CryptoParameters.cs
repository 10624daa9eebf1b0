// Stand-in for the Java class kz.aldalin.jce.provider.CryptoParameters (a bean with chained setters).
namespace jvm.kz.aldalin.jce.provider
{
    internal class CryptoParameters
    {
        public CryptoParameters()
        {
        }

        public CryptoParameters(CryptoParameters source)
        {
            var copy = source;
            serialNumber = copy.serialNumber; provider = copy.provider; defaultPIN = copy.defaultPIN;
            container = copy.container; alias = copy.alias; profile = copy.profile; storeType = copy.storeType;
            keystorePath = copy.keystorePath; caStorePath = copy.caStorePath; defaultKeyUID = copy.defaultKeyUID;
            trustedStorePath = copy.trustedStorePath; trustedStorePassword = copy.trustedStorePassword;
        }

        private string serialNumber, provider, defaultPIN, container, alias, profile, keystorePath, caStorePath,
            defaultKeyUID, trustedStorePath, trustedStorePassword;

        private int storeType;

        public string getSerialNumber() { return serialNumber; }
        public CryptoParameters setSerialNumber(string value) { serialNumber = value; return this; }
        public string getProvider() { return provider; }
        public CryptoParameters setProvider(string value) { provider = value; return this; }
        public string getDefaultPIN() { return defaultPIN; }
        public CryptoParameters setDefaultPIN(string value) { defaultPIN = value; return this; }
        public string getContainer() { return container; }
        public CryptoParameters setContainer(string value) { container = value; return this; }
        public string getAlias() { return alias; }
        public CryptoParameters setAlias(string value) { alias = value; return this; }
        public string getProfile() { return profile; }
        public CryptoParameters setProfile(string value) { profile = value; return this; }
        public int getStoreType() { return storeType; }
        public CryptoParameters setStoreType(int value) { storeType = value; return this; }
        public string getKeystorePath() { return keystorePath; }
        public CryptoParameters setKeystorePath(string value) { keystorePath = value; return this; }
        public string getCAStorePath() { return caStorePath; }
        public CryptoParameters setCAStorePath(string value) { caStorePath = value; return this; }
        public string getDefaultKeyUID() { return defaultKeyUID; }
        public CryptoParameters setDefaultKeyUID(string value) { defaultKeyUID = value; return this; }
        public string getTrustedStorePath() { return trustedStorePath; }
        public CryptoParameters setTrustedStorePath(string value) { trustedStorePath = value; return this; }
        public string getTrustedStorePassword() { return trustedStorePassword; }
        public CryptoParameters setTrustedStorePassword(string value) { trustedStorePassword = value; return this; }
    }
}
