/*
 * Plain class, not derived from AbstractDataObject, that describes a licence. It holds the owner,
 * the generation and optional expiry dates, and the client and register limits, each limit paired
 * with a flag marking it as unlimited.
 */
using System;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.License {
	/// <summary>
	/// Информация о лицензии
	/// </summary>
	public class LicenseInfo {
		public string LicenseGuid { get; set; }
		public string Owner { get; set; }
		public DateTime GenerationDate { get; set; }
		public DateTime? ExpirationDate { get; set; }
		public bool IsUnlimited { get; set; }
		public int ClientCount { get; set; }
		public bool IsUnlimitedClientCount { get; set; }
		public int KKMCount { get; set; }
		public bool IsUnlimitedKKMCount { get; set; }
		public string AdditionalInfo { get; set; }
	}
}
