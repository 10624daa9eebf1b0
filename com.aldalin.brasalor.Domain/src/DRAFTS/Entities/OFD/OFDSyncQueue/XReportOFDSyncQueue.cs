/*
 * Queue entry for an X-report, holding only the time the report was requested.
 */
using System;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.OFDSyncQueue {
	/// <summary>
	/// Очередь синхронизации X-отчета с ОФД
	/// </summary>
	public class XReportOFDSyncQueue : AbstractOFDSyncQueue {
		public virtual DateTime RequestedDateTime { get; set; }
	}
}
