/*
 * Licence states. None is zero, so it is the default for an unset status.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.License {
	/// <summary>
	/// Состояние лицензии
	/// </summary>
	public enum LicenseStatus {
		None = 0,
		Live = 1,
		Expired = 2,
		ClientCountExceeded = 3,
		KKMCountExceeded = 4
	}
}
