/*
 * Queue entry pointing at one fiscal item, of any concrete subtype, that is queued for sync with
 * the OFD.
 */
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.OFDSyncQueue {
	/// <summary>
	/// Очередь синхронизации фискального объекта с ОФД
	/// </summary>
	public class FiscalItemOFDSyncQueue : AbstractOFDSyncQueue {
		public virtual AbstractFiscalItem FiscalItem { get; set; }
	}
}
