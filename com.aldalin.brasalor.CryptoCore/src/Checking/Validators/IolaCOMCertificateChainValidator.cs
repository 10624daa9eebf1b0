/*
 * Verifies a certificate through the crypto provider and, when the provider reports it invalid,
 * hands the provider's message to a log parser. The issuer, revocation and expiration checks then
 * return the parser's verdicts, or "OK" when that check is switched off or the parser reports no
 * parsed log. The authority check uses no log and only looks at key usage. Validate therefore has
 * to run before the Check methods, since they read parser state set there.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Checking.Validators;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.CryptoCore.CertificateIssuer;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.EDocument.InputParameters;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.brasalor.CryptoCore.Checking.Validators
{
	public class IolaCOMCertificateChainValidator : CertificateChainValidator
	{
		/// <summary>
		/// Shared by Validate and the Check methods, so it carries the result of the most recent
		/// verification.
		/// </summary>
		private readonly ValidateDocExecutionLogParser validationLogParser = new ValidateDocExecutionLogParser();

		public override void Validate(X509Certificate2 certificate, DateTime dateTimeContext)
		{
			base.Validate(certificate, dateTimeContext);

			var validationResult = CryptoProvider.VerifyCertificate(Certificate, dateTimeContext);
			// Only a failed verification is parsed; a valid certificate leaves the parser
			// unchanged.
			if (!validationResult.CertificateValid)
				validationLogParser.Parse(validationResult.Message);
		}

		public override ItemCheckingResult CheckIssuerValid()
		{
			if (!DoesNeedCheckIssuer() ||
				!validationLogParser.GetExecutionLogParsed())
				return new ItemCheckingResult("OK");

			return validationLogParser.GetIssuerValid();
		}

		public override ItemCheckingResult CheckRevocationValid()
		{
			if (!DoesNeedCheckRevocation() ||
				!validationLogParser.GetExecutionLogParsed())
				return new ItemCheckingResult("OK");

			return validationLogParser.GetRevocationValid();
		}

		public override ItemCheckingResult CheckExpirationValid()
		{
			if (!DoesNeedCheckExpiration() ||
				!validationLogParser.GetExecutionLogParsed())
				return new ItemCheckingResult("OK");

			return validationLogParser.GetExpirationValid();
		}

		public override ItemCheckingResult CheckAuthorityValid()
		{
			// Fails with code 31 only when the authority check is enabled and the certificate
			// lacks the DigitalSignature key usage; the message says the certificate is not meant
			// for signing.
			if (DoesNeedCheckAuthority() &&
				Certificate.DoesNotHasUsageFlag(X509KeyUsageFlags.DigitalSignature))
				return new ItemCheckingResult("FAILED",
					31,
					"Сертификат не предназначен для подписи");

			return new ItemCheckingResult("OK");
		}
	}
}
