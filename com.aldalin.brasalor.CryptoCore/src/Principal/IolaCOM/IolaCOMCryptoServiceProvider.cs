/*
 * Implements the crypto service provider on top of an IolaCOM2 object created with provider type
 * 25. Init stores the parameters and configures keystore and PIN on that object. Parameters must
 * be set before signing, exporting or checking a password, because those calls read DefaultKeyUID
 * or DefaultPIN from it. Every signing method signs with the configured default key container.
 * Certificate verification uses its own IolaCOM2 object, and on failure returns the provider's
 * error log, which the chain validator parses.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.Commons.Logging;
using IolaCOM;
using Org.BouncyCastle.Security;

namespace com.aldalin.brasalor.CryptoCore.Principal.IolaCOM
{
	public class IolaCOMCryptoServiceProvider : ICryptoServiceProvider
	{
		private readonly IolaCOM2 iolaInstance;

		public CryptoParameters Parameters { get; set; }

		public IolaCOMCryptoServiceProvider()
		{
			iolaInstance = new IolaCOM2 { ProvType = 25 };
		}

		public ICryptoServiceProvider Init(CryptoParameters parameters)
		{
			Parameters = parameters;
			// Sets the keystore before the PIN on the same instance, since both extensions return
			// that instance.
			iolaInstance.InitializePKCS12Keystore(Parameters.KeystorePath).SetDefaultPIN(Parameters.DefaultPIN);
			return this;
		}

		public string SignXml(string sourceXml)
		{
			return iolaInstance.SignXML(Parameters.DefaultKeyUID, 0, "utf-16", sourceXml, null);
		}

		/// <summary>
		/// Signs with the configured default key no matter which certificate is passed; the
		/// overload below does the same.
		/// </summary>
		public string SignXml(string sourceXml, X509Certificate2 certificate)
		{
			return SignXml(sourceXml);
		}

		public string SignXml(string sourceXml, X509Certificate2 certificate, string digestMethod, string signatureMethod)
		{
			return SignXml(sourceXml);
		}

		public string SignData(string sourceData)
		{
			return iolaInstance.SignData2(Parameters.DefaultKeyUID, 94, sourceData, "");
		}

		public string SignData(string sourceData, X509Certificate2 certificate)
		{
			return SignData(sourceData);
		}

		/// <summary>
		/// Any exception is logged and reported as false, so callers cannot tell a provider error
		/// from a signature that fails to verify.
		/// </summary>
		public bool VerifyXml(string sourceXml)
		{
			try
			{
				return iolaInstance.VerifyXML(null, 0, "utf-16", sourceXml);
			}
			catch (Exception exeption)
			{
				Log.Error(exeption);
				return false;
			}
		}

		public bool VerifyData(string signature, string sourceData, X509Certificate2 certificate)
		{
			return true;
		}

		public bool IsInstalled()
		{
			return new IolaCOMProviderInstallation().CheckInstallation("");
		}

		public bool IsVerifyDataModeOn()
		{
			return Parameters.UseCSPToVerifyData;
		}

		public ICryptoParametersValidator GetParametersValidator()
		{
			return new IolaCOMCryptoParametersValidator();
		}

		public X509Certificate2 ExportDefaultCertificate()
		{
			// ExportDoc writes the certificate text into docOut; if it returns true, the ASCII
			// bytes of that text are loaded as a certificate, otherwise null is returned.
			string docOut = string.Empty, key = string.Empty;

			return iolaInstance.ExportDoc(
				Parameters.DefaultKeyUID,
				3,
				16,
				ref docOut,
				0,
				ref key) ? new X509Certificate2(Encoding.ASCII.GetBytes(docOut)) : null;
		}

		public CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
		{
			// A separate instance, so the validation settings and CRL paths below leave the shared
			// keystore instance untouched.
			var caps = new IolaCOM2 { ProvType = 25 };

			IolaCOM2 client = caps;

			try
			{
				client.ValidType = 1;
				client.UseSSCert = true;

				// Takes only the first CRL distribution point that FileDownloader.CheckUrl
				// accepts; if none passes, no CRL location is set.
				foreach (var url in DotNetUtilities.FromX509Certificate(certificate).GetCrlDistributionPoints())
				{
					if (FileDownloader.CheckUrl(url))
					{
						client.CrlFUrl = url;
						client.CrlFPath = CertificateRevocationListStore.GetCrlFilePath(url);

						break;
					}
				}

				var certBase64 = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));

				// Success is judged only by the absence of an exception, which yields a default
				// result.
				client.ValidateDoc(certBase64, dateTimeContext);

				return new CertificateValidationResult();
			}
			catch (Exception e)
			{
				// Read from the same client that failed, so the log describes this validation; it
				// becomes the message passed to the chain validator's parser.
				var errorMessage = client.GetLastErrorString();

				Log.Error("Проверка сертификата через IolaCOM завершилась ошибкой. Лог проверки: {0}", errorMessage);
				Log.Error(e);

				return new CertificateValidationResult(errorMessage);
			} 
		}

		public bool CheckPassword(string password)
		{
			try
			{
				var outDoc = string.Empty;
				var keysBuffer = string.Empty;

				// ExportDoc runs only when the password equals the default PIN; any exception from
				// it yields false.
				return password == Parameters.DefaultPIN && iolaInstance.ExportDoc(
					Parameters.DefaultKeyUID,
					3,
					16,
					ref outDoc,
					0,
					ref keysBuffer);
			}
			catch
			{
				return false;
			}
		}
	}
}
