/*
 * Single lock flag for a queue group, kept as a record of its own.
 */
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Состояние блокировки очереди
	/// </summary>
	public class OFDSyncQueueGroupLock : AbstractDataObject {
		public virtual bool Lock { get; set; }
	}
}
