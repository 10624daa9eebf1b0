/*
 * Register states at the OFD. Unblocked is zero and therefore the default.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Статус ККМ в ОФД
	/// </summary>
	public enum OFDStatus {
		Unblocked = 0,
		Blocked = 1,
		ServerBlocked = 2
	}
}
