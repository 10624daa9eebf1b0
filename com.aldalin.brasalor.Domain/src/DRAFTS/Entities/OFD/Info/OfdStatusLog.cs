/*
 * One entry in the history of a register's OFD status, recording the new status, the reason and
 * when the entry was written. OFDInfo.ActualStatusLog refers to the latest entry.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Лог смены статусов ККМ в ОФД
	/// </summary>
	public class OFDStatusLog : AbstractDataObject {
		/// <summary>
		/// Back-reference to the owning OFDInfo, named OfdInfo here.
		/// </summary>
		public virtual OFDInfo OfdInfo { get; set; }

		/// <summary>
		/// Статус ККМ
		/// </summary>
		public virtual OFDStatus Status { get; set; }

		/// <summary>
		/// Причина перехода в другой статус 
		/// </summary>
		public virtual string Reason { get; set; }

		/// <summary>
		/// Дата/Время создания записи
		/// </summary>
		public virtual DateTime CreatedDateTime { get; set; }
	}
}
