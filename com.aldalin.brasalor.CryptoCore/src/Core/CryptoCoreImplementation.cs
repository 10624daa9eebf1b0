/*
 * Offers the library's entry points over one crypto provider: it builds documents from raw
 * content, creates and verifies keys, checks signatures on XML strings or already-parsed
 * containers, and verifies bare XML. The constructor gives every helper the same provider
 * instance, so they all work against the same provider state and parameters.
 */
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.EDocument.Factories;
using com.aldalin.brasalor.CryptoCore.Keys;
using com.aldalin.brasalor.CryptoCore.Keys.HashProviders;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.CryptoCore.XmlContainers;
using com.aldalin.brasalor.Domain;

namespace com.aldalin.brasalor.CryptoCore.Core
{
    public class CryptoCoreImplementation : ICryptoCore
    {
        public ICryptoProvider CryptoProvider { get; protected set; }

        protected EDocumentPrototypeFactory PrototypeFactory { get; set; }

        protected EDocumentFactory EDocumentFactory { get; set; }

        protected CryptoKeyManager CryptoKeyManager { get; set; }

        protected SignatureChecker SignatureChecker { get; set; }

        public CryptoCoreImplementation(ICryptoProvider cryptoProviderInstance)
        {
            CryptoProvider = cryptoProviderInstance;
            PrototypeFactory = new EDocumentPrototypeFactory();
            EDocumentFactory = new EDocumentFactory(CryptoProvider);
            // CreateNewKey and VerifyKey both go through this manager, so keys are created and
            // verified with the same hash provider.
            CryptoKeyManager = new CryptoKeyManager(CryptoProvider, new MD5HashProvider());
            SignatureChecker = new SignatureChecker(CryptoProvider);
        }

        public string CreateEDocument(byte[] contentData, string fileName)
        {
            // The file name supplies both the document name without its extension and the content
            // type; EDocumentFactory then turns the prototype into the returned string.
            var prototype = PrototypeFactory.Create(contentData, fileName);
            return EDocumentFactory.Create(prototype);
        }

        public string CreateNewKey(string prekey)
        {
            return CryptoKeyManager.CreateNew(prekey);
        }

        public KeyVerificationResult VerifyKey(string key)
        {
            return CryptoKeyManager.Verify(key);
        }

        public SignatureCheckingResult CheckEDocument(string eDocumentXml, int[] acceptableCodes)
        {
            // The XML is parsed into a container first; CheckSignedContainer skips this step for
            // callers that already hold a container.
            var container = new EDocumentXmlDocument(eDocumentXml);
            return SignatureChecker.Check(container, acceptableCodes);
        }

        public SignatureCheckingResult CheckSignedContainer(ISignedDocument container, int[] acceptableCodes)
        {
            return SignatureChecker.Check(container, acceptableCodes);
        }

        public RequestResult VerifyXml(string xml)
        {           
            try
            {
                // A false result becomes RequestError, and any exception is returned as code 900
                // with its message instead of propagating.
                return CryptoProvider.VerifyXml(xml) ? RequestResult.RequestSuccess : RequestResult.RequestError;
            }
            catch (System.Exception e)
            {
                return new RequestResult { Code = "900", ResultObject = e.Message };
            }
        }
    }
}
