/*
 * Checks a signed XML document: whether it parses, whether it has an XML declaration and, if the
 * provider is set to verify with the CSP, whether it has signing-time context and a signer
 * certificate. It then checks the signature. Failures go through the inherited Return with codes
 * 220 to 224.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation;
using com.aldalin.brasalor.CryptoCore.Core;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.XmlContainers;

namespace com.aldalin.brasalor.CryptoCore.Validators
{
	public class SignedXmlDocumentValidator : HasValidationResults
	{
		private ICryptoCore CryptoCore { get; set; }

		private IAcceptableMessageCodesProvider AcceptableMessageCodesProvider { get; set; }

		private bool IsHTMLReturnMode { get; set; }

		public SignedXmlDocumentValidator(ICryptoCore cryptoCore, IAcceptableMessageCodesProvider acceptableMessageCodesProvider)
		{
			CryptoCore = cryptoCore;
			AcceptableMessageCodesProvider = acceptableMessageCodesProvider;
			IsHTMLReturnMode = false;
		}

		/// <summary>
		/// Fluent switch, meant to be chained before Validate, that makes a signature failure
		/// message use an HTML line break and the result's HTML rendering. Once set, it stays on
		/// for the life of the instance.
		/// </summary>
		public SignedXmlDocumentValidator HTMLReturnMode()
		{
			IsHTMLReturnMode = true;
			return this;
		}

		public void Validate(SignedXmlDocument signedDocument)
		{
			if (signedDocument.ToXmlDocument().IsEmpty())
				Return(220, "Переданный XML не верно сформирован и не может быть распознан");

			if (signedDocument.DoesNotHaveXmlDeclaration())
				Return(221, "Переданный XML не содержит заголовок");

			// The signing-time and certificate presence checks run only when UseCSPToVerifyData is
			// on. In the other mode the XML goes straight to the container check.
			if (CryptoCore.CryptoProvider.Parameters.UseCSPToVerifyData)
			{
				if (signedDocument.GetSignatureDateTimeContext().NotFound())
					Return(222, "В переданном XML не обнаружена информация о дате и времени подписания");

				if (signedDocument.ExtractSignatureCertificate().NotFound())
					Return(223, "В переданном XML не обнаружена информация о сертификате подписчика");
			}

			var acceptableCodes = AcceptableMessageCodesProvider.GetAcceptableCodes();
			// Acceptable codes both shape the check and filter its result. Code 224 is raised only
			// for a result that is still unacceptable after CorrectWithAcceptableCodes.
			var signatureCheckingResult = CryptoCore.CheckSignedContainer(signedDocument, acceptableCodes).CorrectWithAcceptableCodes(acceptableCodes);
			if (signatureCheckingResult.IsNotAcceptable(acceptableCodes))
			{
				var message = IsHTMLReturnMode
					              ? @"Переданный XML не прошёл валидацию подписи.<br/>Подробности: {0}".FillWith(signatureCheckingResult.ToStringHTML())
					              : "Переданный XML не прошёл валидацию подписи.\r\nПодробности: {0}".FillWith(signatureCheckingResult);
				Return(224, signatureCheckingResult, message);
			}
		}
	}
}
