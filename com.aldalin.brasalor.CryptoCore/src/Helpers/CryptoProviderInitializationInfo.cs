/*
 * Assembles labelled lines describing one certificate: version, serial, validity, issuer and
 * subject names, signature algorithm, thumbprint, key identifier, key usages and CRL distribution
 * points. The certificate is either given directly or exported as the default certificate from a
 * CryptoProvider. In the latter case that provider is initialised with the given parameters inside
 * the constructor, so any failure there is thrown at construction. With no certificate the method
 * returns an empty string.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.Domain.Entities.Catalogs;
using X509KeyUsageFlags = System.Security.Cryptography.X509Certificates.X509KeyUsageFlags;
using Org.BouncyCastle.Security;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
	public class CryptoProviderInitializationInfo
	{
		private X509Certificate2 DefaultCertificate { get; set; }

		public CryptoProviderInitializationInfo(CryptoParameters parameters)
		{
			DefaultCertificate = new CryptoProvider()
									.Init(parameters)
									.ExportDefaultCertificate();
		}

		public CryptoProviderInitializationInfo(X509Certificate2 x509Certificate)
		{
			DefaultCertificate = x509Certificate;
		}
		
		public string ExtractDefaultCertificateInfo()
		{
			var info = "";
			if (DefaultCertificate.IsNull()) return info;

			info = info.AddLine("Версия: V" + DefaultCertificate.Version);
			info = info.AddLine("Серийный номер: " + DefaultCertificate.SerialNumberFormatted());
			info = info.AddLine("Действителен с: " + DefaultCertificate.NotBefore.ToDateTimeString());
			info = info.AddLine("Действителен до: " + DefaultCertificate.NotAfter.ToDateTimeString());
			info = info.AddLine("Издатель: " + DefaultCertificate.GetNameInfo(X509NameType.SimpleName, true));
			info = info.AddLine("Получатель: " + DefaultCertificate.GetNameInfo(X509NameType.SimpleName, false));
			info = info.AddLine("Алгоритм подписи: " + DefaultCertificate.GetSignatureAlgorithm());
            info = info.AddLine("Отпечаток: " + DefaultCertificate.Thumbprint);
			info = info.AddLine("Subject Key Identifier: " + DefaultCertificate.ExtractSubjectKeyIdentifier());
			info = info.AddLine("Использование ключа: " + X509CertificateKeyUsageToString(DefaultCertificate.ExtractKeyUsages()));
			info = info.AddLine("Список точек отзыва CRL: " + X509CertificateDistributionPointsToString());

			return info;
		}

		private string X509CertificateDistributionPointsToString()
		{
			// The certificate is converted to a BouncyCastle certificate to read its distribution
			// points. Each point becomes a tab-indented "- point" line ending in CRLF, and no
			// points give an empty string.
			return DotNetUtilities.FromX509Certificate(DefaultCertificate).GetCrlDistributionPoints().Aggregate("", (current, distributionPoint) => current + "\t- {0}\r\n".FillWith(distributionPoint));
		}

		private static string X509CertificateKeyUsageToString(X509KeyUsageFlags[] keyUsages)
		{
			if (keyUsages.IsEmpty()) return "";
			// Each flag's enum name is looked up in CertificateKeyUsage for a description, so
			// DigitalSignature yields "\t- description (DigitalSignature)" followed by CRLF.
			return keyUsages.Aggregate("", (current, x509KeyUsageFlags) =>
				current + "\t- {0} ({1})\r\n".FillWith(CertificateKeyUsage.GetCertificateKeyUsage(x509KeyUsageFlags.ToString()).Description, x509KeyUsageFlags));
		}
	}
}
