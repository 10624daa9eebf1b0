/*
 * Exchange modes with the OFD. Online is zero and therefore the default.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Режим обмена с ОФД
	/// </summary>
	public enum OFDMode {
		Online = 0,
		Offline = 1
	}
}
