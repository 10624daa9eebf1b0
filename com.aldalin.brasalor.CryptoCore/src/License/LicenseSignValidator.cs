/*
 * Checks the XML digital signature of a licence against one RSA public key held in the class. The
 * check passes only if the first Signature element verifies with that key.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using com.aldalin.brasalor.Commons.Validation;

namespace com.aldalin.brasalor.CryptoCore.License
{
	public class LicenseSignValidator : HasValidationResults
	{
		private const string PublicKeyXml =
			"<RSAKeyValue><Modulus>z0LnDmTPC73VJwLL+eP1HqDtUZYsX/wWxLXTPAQdO7quSYDahnHxkkiZmtOyDoBN758nZidK0NFeZTCz/koCR/9z5i6yjO94/Z28Kta662ISkuQSxluITsBkX8GT1PzEkRwwgNEd+alOQuqECt4hZjVovcmLgF+7cMZ9s2PgLdE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		private readonly RSACryptoServiceProvider rsaProvider;

		public LicenseSignValidator()
		{
			// PersistKeyInCsp false keeps the imported public key out of any persisted key
			// container.
			rsaProvider = new RSACryptoServiceProvider {PersistKeyInCsp = false};

			rsaProvider.FromXmlString(PublicKeyXml);
		}

		public void Validate(string xml)
		{
			var signedXmlDocument = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities named in the
			// licence XML.
			signedXmlDocument.XmlResolver = null;
			signedXmlDocument.LoadXml(xml);

			var signedXml = new SignedXml(signedXmlDocument);
			var nodeList = signedXmlDocument.GetElementsByTagName("Signature");

			if(nodeList.Count <= 0 ) Return("Подпись содержимого лицензии не найдена.");

			// Only the first Signature element found anywhere in the document is loaded and
			// checked.
			signedXml.LoadXml((XmlElement)nodeList[0]);

			if(!signedXml.CheckSignature(rsaProvider)) Return("Подпись содержимого лицензии не валидна.");
		}
	}
}
