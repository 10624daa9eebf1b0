/*
 * Unblock queue entry that holds a register's OFDInfo together with an ExecutionDateTime.
 */
using System;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD {
	/// <summary>
	/// Очередь разблокировки
	/// </summary>
	public class OFDUnblockQueue : AbstractDataObject {
		public virtual OFDInfo OFDInfo { get; set; }

		public virtual DateTime ExecutionDateTime { get; set; }
	}
}
