/*
 * Holds when a queue group last acted; the value is nullable, so a group may have no action yet.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Действия, производимые в очереди синхронизации
	/// </summary>
	public class OFDSyncQueueGroupAction : AbstractDataObject {
		public virtual DateTime? LastActionDateTime { get; set; }
	}
}
