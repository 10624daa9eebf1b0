/*
 * Produces a Russian text report of a certificate's algorithms, serial, names, thumbprint,
 * validity, key usages and CRL distribution points. It works from a certificate given directly or
 * loads the default certificate from the keystore described by crypto parameters. A loaded
 * certificate is kept in currentCertificate, so later calls reuse it without initialising a
 * provider again.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Providers;
using Org.BouncyCastle.Security;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
	public class X509CertificateHelper
	{
		private CryptoParameters cryptoParameters;
		private X509Certificate2 currentCertificate;

		public X509CertificateHelper(CryptoParameters parameters)
		{
			cryptoParameters = parameters;
			currentCertificate = null;
		}

		/// <summary>
		/// This constructor leaves cryptoParameters unset; those parameters are read only when no
		/// certificate is held.
		/// </summary>
		public X509CertificateHelper(X509Certificate2 сertificate)
		{
			currentCertificate = сertificate;
		}

		public string GetCertificateInfo()
		{
			var certInfo = "";
			if(currentCertificate == null)
			{
				// The expected keystore file is KeystorePath joined with DefaultKeyUID plus
				// ".p12", so "keys" and "k1" give "keys\k1.p12". This line is written before any
				// loading, so it shows even if loading fails.
				certInfo = string.Format("Путь к файлу сертификата: {0}\r\n", Path.Combine(cryptoParameters.KeystorePath,cryptoParameters.DefaultKeyUID + ".p12"));
			}
			// Provider initialisation, export and every field read sit inside the try. Any
			// exception appends its message to the lines gathered so far and returns them, instead
			// of propagating.
			try
			{
				if (currentCertificate == null)
				{
					certInfo += "Сертификат: " + cryptoParameters.DefaultKeyUID + "\r\n";
					var cryptoProvider = new CryptoProvider().Init(cryptoParameters);
					currentCertificate = cryptoProvider.ExportDefaultCertificate();
				}
				certInfo += "Алгоритм открытого ключа: " + currentCertificate.GetKeyAlgorithm() + "\r\n";
				certInfo += "Серийный номер: " + currentCertificate.GetSerialNumberString() + "\r\n";
				certInfo += "Алгоритм подписи: " + currentCertificate.SignatureAlgorithm.FriendlyName +
				            "(" + currentCertificate.SignatureAlgorithm.Value + ")" + "\r\n";
				certInfo += "Версия: " + currentCertificate.Version + "\r\n";
				certInfo += "Субъект: " + currentCertificate.Subject + "\r\n";
				certInfo += "Издатель: " + currentCertificate.IssuerName.Name + "\r\n";
				certInfo += "Хэш сертификата: " + currentCertificate.Thumbprint + "\r\n";
				// Validity dates use a fixed day-first, 24-hour pattern.
				certInfo += "Начало срока действия: " + currentCertificate.NotBefore.ToString("dd.MM.yyyy HH:mm:ss") + "\r\n";
				certInfo += "Окончание срока действия: " + currentCertificate.NotAfter.ToString("dd.MM.yyyy HH:mm:ss") + "\r\n";
				certInfo += GetCertificateUsage(currentCertificate) + "\r\n";
				certInfo += DotNetUtilities.FromX509Certificate(currentCertificate).GetCrlDistributionPoints().Aggregate("CRL Distribution Points:",
					(current, crlDistributionPoint) => current + ("\r\n - " + crlDistributionPoint));
			}
			catch (Exception ex)
			{
				certInfo += "\r\nВозникла ошибка при загрузке сертификата, возможно он явлвяется ГОСТ сертификатом. Подробности ошибки: " + ex.Message;
			}

			return certInfo;
		}

		/// <summary>
		/// Tests nine key-usage flags in a fixed order and adds one line per flag present. A
		/// certificate with none of them yields only the header text.
		/// </summary>
		private static string GetCertificateUsage(X509Certificate2 certificate)
		{
			var result = "Использование сертификата: ";

			if (certificate.HasUsageFlag(X509KeyUsageFlags.CrlSign))
			{
				result += "\r\n - подписывание CRL (CrlSign)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.DataEncipherment))
			{
				result += "\r\n - шифрование данных (DataEncipherment)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.DecipherOnly))
			{
				result += "\r\n - расшифровка данных (DecipherOnly)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.DigitalSignature))
			{
				result += "\r\n - цифровая подпись (DigitalSignature)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.EncipherOnly))
			{
				result += "\r\n - шифрование (EncipherOnly)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyAgreement))
			{
				result += "\r\n - проверка соответствия ключей (KeyAgreement)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyCertSign))
			{
				result += "\r\n - подписывание сертификатов (KeyCertSign)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.KeyEncipherment))
			{
				result += "\r\n - шифрование ключей (KeyEncipherment)";
			}

			if (certificate.HasUsageFlag(X509KeyUsageFlags.NonRepudiation))
			{
				result += "\r\n - аутентификация (NonRepudiation)";
			}

			return result;
		}
	}
}
