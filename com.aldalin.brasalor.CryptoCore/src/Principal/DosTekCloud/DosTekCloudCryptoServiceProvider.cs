/*
 * Signs XML and raw data through the cloud service behind DosTekCryptoServiceClient; members not
 * overridden here are inherited from VipNetCryptoServiceProvider. SignXml builds an enveloped
 * XML-DSig signature locally with SignedXml, but its signing key forwards the hash to the service,
 * which returns the signature together with the certificate that is then placed in KeyInfo.
 * SignData sends UTF-8 bytes to the service and returns the signature as Base64. Both paths read
 * the service URL, INN and PIN from Parameters, which DosTekCryptoParametersValidator requires to
 * be non-empty.
 */
using System.Security.Cryptography.Xml;
using System.Xml;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud.Xml;
using com.aldalin.brasalor.CryptoCore.Principal.VipNet;
using DosTekCryptoServiceClient;
using DosTekCryptoServiceClient.Extensions;

namespace com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud
{
    public class DosTekCloudCryptoServiceProvider : VipNetCryptoServiceProvider
    {
        public override string SignXml(string sourceXml)
        {
            XmlDocument xDoc = sourceXml.ToXmlDocument();

            //--------------Формируем xslt преобразования данных для подписи--------Наименования не редактировать!!!!------------
            var reference = new Reference
                             {
                                 Uri = ""
                             };
            // The GOST digest URI is applied only when one is configured; otherwise the Reference
            // keeps its default digest method.
            if (GostXmlDigestMethodUrl.IsNotEmpty())
            {
                reference.DigestMethod = GostXmlDigestMethodUrl;
            }
            //Удаляем подпись входнного файла 
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            //Приводим формат файла к "OriginalForm" 
            reference.AddTransform(new XmlDsigC14NTransform());

            //--------------Инициализируем наш ассиметричный алгоритм----------------------
            var dosTekAsymmetricAlgorithmKey = new DosTekAsymmetricAlgorithmKey(
                NativeProvider,
                new DosTekCredentials
                {
                    CryptoServiceUrl = Parameters.CryptoServiceUrl,
                    Inn = Parameters.DefaultINN,
                    Pin = Parameters.DefaultPIN
                });
			//-------------Создаем подпись на основе загрузочного файла-----------------------
			var signedXml = new SignedXml(xDoc) {SigningKey = dosTekAsymmetricAlgorithmKey};
            // The signature method is likewise overridden only when a GOST signature URI is
            // configured.
            if (GostXmlSignatureMethodUrl.IsNotEmpty())
            {
                signedXml.SignedInfo.SignatureMethod = GostXmlSignatureMethodUrl;
            }
			signedXml.AddReference(reference);
			// DosTekAsymmetricAlgorithmKey stores its certificate only inside SignHash, so
			// GetCertificate below returns a value only after signing has gone through that key;
			// KeyInfo therefore has to be built after this call.
			signedXml.ComputeSignature();

			//------------Добавляем сертификат в подпись--------------------
			var keyInfo = new KeyInfo();
			keyInfo.AddClause(new KeyInfoX509Data(dosTekAsymmetricAlgorithmKey.GetCertificate()));
			signedXml.KeyInfo = keyInfo;

            //--------------Добавляем подпись в файл-----------------
			XmlElement xmlDigitalSignature = signedXml.GetXml();
			// A document without a root element gets no signature appended and is returned as it
			// was parsed.
			if (xDoc.DocumentElement != null)
			{
				xDoc.DocumentElement.AppendChild(xDoc.ImportNode(xmlDigitalSignature, true));
			}
		    return xDoc.ConvertToString();
        }

        public override string SignData(string sourceData)
        {
            var dosTekCryptoAlgorithm = new DosTekCryptoProvider(new DosTekCredentials
            {
                CryptoServiceUrl = Parameters.CryptoServiceUrl,
                Inn = Parameters.DefaultINN,
                Pin = Parameters.DefaultPIN
            });

            // The service signs the UTF-8 bytes of the text, so a verifier must encode the same
            // text the same way.
            byte[] sourceDataByteArray = sourceData.GetBytes(System.Text.Encoding.UTF8);
            DosTekSignDataResult signResult = dosTekCryptoAlgorithm.SignData(sourceDataByteArray);
            
            string signedData = signResult.Signature.ToBase64String();

            return signedData;
        }

        public override ICryptoParametersValidator GetParametersValidator()
        {
            return new DosTekCryptoParametersValidator();
        }
    }
}
