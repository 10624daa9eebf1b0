/*
 * Stamps a prototype with the current local time, serialises it to XML and has the crypto provider
 * sign that XML. Create changes the passed prototype itself. It needs an instance built with a
 * provider, because the parameterless constructor sets only the serialiser.
 */
using System;
using com.aldalin.brasalor.Commons.Serialization.XML;
using com.aldalin.brasalor.CryptoCore.Providers;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Factories
{
	public class EDocumentFactory
    {
		private readonly XmlSerializationHelper<EDocumentPrototype> prototypeSerializer;
        private readonly ICryptoProvider cryptoProvider;

        public EDocumentFactory()
		{
			prototypeSerializer = new XmlSerializationHelper<EDocumentPrototype>();
		}

	    public EDocumentFactory(ICryptoProvider cryptoProvider) : this()
	    {
	        this.cryptoProvider = cryptoProvider;
	    }

        public string Create(EDocumentPrototype eDocumentPrototype)
        {
           var documentPrototype = eDocumentPrototype.SetSigningDateTime(DateTime.Now);
            var content = prototypeSerializer.Serialize(documentPrototype);
            return cryptoProvider.SignXml(content);
        }
    }
}
