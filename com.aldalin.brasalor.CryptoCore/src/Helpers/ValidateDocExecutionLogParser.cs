/*
 * Turns a certificate-chain engine's text log into per-step statuses, then maps those statuses to
 * checking results for chain build, issuer, expiry and revocation. Parse must run first; each
 * getter reads only the dictionary that Parse filled. A step that never appears in the log counts
 * as passed.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
	public class ValidateDocExecutionLogParser
	{
		private readonly Dictionary<string, string> chainEngineStatuses = new Dictionary<string, string>();
		/// <summary>
		/// Order matters: each log line is assigned to the first step in this array whose text it
		/// contains, so a step comes before any step whose text begins its own.
		/// </summary>
		private static readonly string[] ExecusionSteps =
			{
				CheckCertificateAndTime, 
				PreapareCheckingCertificate, 
				CheckCertificateStructure,
				BuildCertificatesChainForFullCrl,
				BuildCertificatesChain,
				CheckExpiringInCertificateChain,
				VerifySignaturesInCertificateChain,
				ReadFullCrl,
				RootCertificateForFullCrlAndCheckingCertificateMustBeOne,
				CheckFullCrlSignatures,
				CheckCertificatesChainInFullCrl,
				SeekCheckingCertificateInCrlData
			};

		public const string CheckCertificateAndTime = "check certificate and time";
		public const string PreapareCheckingCertificate = "prepare checking certificate";
		public const string CheckCertificateStructure = "check certificate structure";
		public const string BuildCertificatesChain = "build certificates chain";
		public const string CheckExpiringInCertificateChain = "check expiring in certificate chain";
		public const string VerifySignaturesInCertificateChain = "verify signatures in certificate chain";
		public const string ReadFullCrl = "read full crl";
		public const string BuildCertificatesChainForFullCrl = "build certificates chain for full crl";
		public const string RootCertificateForFullCrlAndCheckingCertificateMustBeOne = "root certificate for full crl and checking certificate must be one";
		public const string CheckFullCrlSignatures = "check full crl signatures";
		public const string CheckCertificatesChainInFullCrl = "check certificates chain in full crl";
		public const string SeekCheckingCertificateInCrlData = "seek checking certificate in crl data";

		public const string ValidationSuccess = "OK";

		public void Parse(string stringToParse)
		{
			// Clearing first means each Parse reflects one log only. If a step appears twice, the
			// later line overwrites the earlier status.
			chainEngineStatuses.Clear();

			// Lines are split only on CRLF, and empty lines are dropped.
			string[] lines = stringToParse.Split(new []{"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				foreach (var executionStep in ExecusionSteps)
				{
					var index = line.IndexOf(executionStep, StringComparison.OrdinalIgnoreCase);
					if(index <= -1)
						continue;

					// The status is the text after the step name, with leading spaces and hyphens
					// removed, so "Read full CRL - OK" gives "OK". Matching is case-insensitive.
					var status = line.Substring(index + executionStep.Length);
					status = status.TrimStart(new []{' ', '-'}).Replace("\r", "").Replace("\n", "");

					chainEngineStatuses[executionStep] = status;
					break;
				}
			}
		}

		public ItemCheckingResult GetX509ChainValid()
		{
			// A failure in any of the three preparation steps gives the shared chain-build failure
			// template.
			if (IsFailedStatus(CheckCertificateAndTime) || IsFailedStatus(PreapareCheckingCertificate) || IsFailedStatus(CheckCertificateStructure))
			{
				return ItemCheckingResultTemplates.X509ChainBuildFailed;
			}
			return new ItemCheckingResult(ValidationSuccess);
		}

		public ItemCheckingResult GetIssuerValid()
		{
			// A chain-build failure (warning 20) is checked before a signature failure (failed
			// 21), so it wins when both occur.
			if(IsFailedStatus(BuildCertificatesChain))
			{
				return new ItemCheckingResult("WARNING", 20, "Не смогли найти доверенного корневого сертификата");
			}
			if(IsFailedStatus(VerifySignaturesInCertificateChain))
			{
				return new ItemCheckingResult("FAILED", 21, "Подпись сертификата признана не валидной");
			}

			return new ItemCheckingResult(ValidationSuccess);
		}

		public ItemCheckingResult GetExpirationValid()
		{
			if(IsFailedStatus(CheckExpiringInCertificateChain))
			{
				return new ItemCheckingResult("FAILED", 40, "На момент подписания документа срок действия сертификата истек или не наступил");
			}

			return new ItemCheckingResult(ValidationSuccess);
		}

		public ItemCheckingResult GetRevocationValid()
		{
			// A revoked certificate (failed 50) takes precedence over any inability to process the
			// full CRL (warning 51).
			if (IsFailedStatus(SeekCheckingCertificateInCrlData))
			{
				return new ItemCheckingResult("FAILED", 50, "На момент подписания документа сертификат был отозван");	
			}

			if (IsFailedStatus(ReadFullCrl) || IsFailedStatus(BuildCertificatesChainForFullCrl) ||
				IsFailedStatus(RootCertificateForFullCrlAndCheckingCertificateMustBeOne) || IsFailedStatus(CheckFullCrlSignatures) ||
				IsFailedStatus(CheckCertificatesChainInFullCrl))
			{
				return new ItemCheckingResult("WARNING", 51, "Не смогли произвести проверку отзыва для сертификата");
			}

			return new ItemCheckingResult(ValidationSuccess);
		}

		private bool IsFailedStatus(string executionStep)
		{
			if (chainEngineStatuses.ContainsKey(executionStep))
			{
				// Comparison with "OK" is exact and case-sensitive, so "ok" or "OK." counts as
				// failed.
				return chainEngineStatuses[executionStep] != ValidationSuccess;
			}

			return false;
		}

		public bool GetExecutionLogParsed()
		{
			// True once at least one known step was recognised in the last parsed log.
			return chainEngineStatuses.Count > 0;
		}
	}
}
