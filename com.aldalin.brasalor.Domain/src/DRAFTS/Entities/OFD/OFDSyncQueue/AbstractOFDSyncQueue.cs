/*
 * Base for OFD sync queue entries. Each entry belongs to an OFDSyncQueueGroup and records its
 * creation time, and subclasses name what is queued: a shift closing, a fiscal item, or an
 * X-report request.
 */
using System;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.OFDSyncQueue {
	/// <summary>
	/// Абстрактная очередь синхронизации с ОФД (в разрезе группы очередей ОФД)
	/// </summary>
	public abstract class AbstractOFDSyncQueue : AbstractDataObject {
		protected AbstractOFDSyncQueue() {
		}

		public virtual OFDSyncQueueGroup SyncQueueGroup { get; set; }

		public virtual DateTime CreationDateTime { get; set; }
	}
}
