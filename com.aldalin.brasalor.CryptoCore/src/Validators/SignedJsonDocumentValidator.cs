/*
 * Checks a signed JSON document in a fixed order: whether it is a JSON object, whether it has
 * signing-time context, a signature value and a signer certificate, and finally its signature. Each
 * failure is reported through the inherited Return with a numeric code. Validate only stores the
 * document and returns this, so it must be called before OnCorrectness. OnCorrectness reads that
 * stored document and would hit a null reference if Validate had not run.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation;
using com.aldalin.brasalor.CryptoCore.Core;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.XmlContainers;

namespace com.aldalin.brasalor.CryptoCore.Validators
{
	public class SignedJsonDocumentValidator : HasValidationResults
	{
		private ICryptoCore CryptoCore { get; set; }

		private IAcceptableMessageCodesProvider AcceptableMessageCodesProvider { get; set; }

		private SignedJsonDocument SignedDocument { get; set; }

		public SignedJsonDocumentValidator(ICryptoCore cryptoCore, IAcceptableMessageCodesProvider acceptableMessageCodesProvider)
		{
			CryptoCore = cryptoCore;
			AcceptableMessageCodesProvider = acceptableMessageCodesProvider;
		}

		public SignedJsonDocumentValidator Validate(SignedJsonDocument document)
		{
			SignedDocument = document;
			return this;
		}

		public void OnCorrectness()
		{
			if (!SignedDocument.GetOriginalDocument().IsJsonObject())
				Return(650, "Переданный Json не верно сформирован и не может быть распознан");

			if (SignedDocument.GetSignatureDateTimeContext().NotFound())
				Return(222, "В переданном Json не обнаружена информация о дате и времени подписания");

			if (SignedDocument.GetSignedDocument().NotFound())
				Return(940, "Значение подписи переданного JSON не указано");

			if (SignedDocument.ExtractSignatureCertificate().NotFound())
				Return(223, "В переданном JSON не обнаружена информация о сертификате подписчика");

			// The same code set is passed to the crypto core, used to correct the result and used
			// in the final test. Only a result that stays outside these codes is reported, as code
			// 751, with the whole result placed into the message text.
			var acceptableCodes = AcceptableMessageCodesProvider.GetAcceptableCodes();
			var signatureCheckingResult = CryptoCore.CheckSignedContainer(SignedDocument, acceptableCodes).CorrectWithAcceptableCodes(acceptableCodes);
			if (signatureCheckingResult.IsNotAcceptable(acceptableCodes))
				Return(751, signatureCheckingResult,
				        "Переданный JSON не прошёл валидацию подписи. Подробности:\r\n {0}"
				                 .FillWith(signatureCheckingResult));
		}
	}
}
