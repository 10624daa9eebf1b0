/*
 * Flag set of certificate key usages. Each value is a distinct bit, so usages combine with bitwise
 * OR; for example DigitalSignature | NonRepudiation = 192.
 */
using System;

namespace com.aldalin.brasalor.Domain.Entities.Catalogs {
	/// <summary>
	/// Назначение ключа сертификата
	/// </summary>
	[Flags]
	public enum X509KeyUsageFlags {
		None = 0,
		EncipherOnly = 1,
		CrlSign = 2,
		KeyCertSign = 4,
		KeyAgreement = 8,
		DataEncipherment = 16,
		KeyEncipherment = 32,
		NonRepudiation = 64,
		DigitalSignature = 128,
		DecipherOnly = 32768
	}
}
