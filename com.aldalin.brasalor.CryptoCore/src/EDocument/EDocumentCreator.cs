/*
 * Builds a signed electronic-document string for given bytes and a name by delegating to a crypto
 * core. The core's provider is initialised in the constructor from the parameters provider.
 */
using com.aldalin.brasalor.CryptoCore.Core;
using com.aldalin.brasalor.CryptoCore.Providers;

namespace com.aldalin.brasalor.CryptoCore.EDocument
{
	public class EDocumentCreator
	{
		private readonly ICryptoCore cryptoCore;

		public EDocumentCreator()
		{
			var provider = new CryptoProvider().Init(new CryptoProviderParametersProvider().GetCryptoParameters());
			cryptoCore = new CryptoCoreImplementation(provider);
		}

		public string CreateEDocument(byte[] documnetData, string documentName)
		{
			return cryptoCore.CreateEDocument(documnetData, documentName);
		}
	}
}
