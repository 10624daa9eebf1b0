/*
 * Queue entry for a shift closing. The alias makes the property use the DRAFTS WorkSession type.
 */
using WorkSession = com.aldalin.brasalor.Domain.DRAFTS.Entities.WorkSession;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.OFDSyncQueue {
	/// <summary>
	/// Очередь синхронизации закрытия смены с ОФД
	/// </summary>
	public class ClosingWorkSessionOFDSyncQueue : AbstractOFDSyncQueue {
		public virtual WorkSession WorkSession { get; set; }
	}
}
