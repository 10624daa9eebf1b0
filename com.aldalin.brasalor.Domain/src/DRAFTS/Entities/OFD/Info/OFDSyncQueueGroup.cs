/*
 * Groups a register's OFD sync queue entries under one OFDInfo. The last action time and the lock
 * flag are kept as separate records.
 */
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Группа очередей синхронизации с ОФД
	/// </summary>
	public class OFDSyncQueueGroup : AbstractDataObject {
		public virtual OFDInfo OFDInfo { get; set; }

		public virtual OFDSyncQueueGroupAction OFDSyncQueueGroupAction { get; set; }

		public virtual OFDSyncQueueGroupLock OFDSyncQueueGroupLock { get; set; }
	}
}
