/*
 * Per-register state of the link with the OFD. It records the operator type, registration card,
 * system id and token, the request counter, the exchange mode and when it last changed, the
 * current block status, and a reference to the latest status log entry. Status is kept here and in
 * each OFDStatusLog entry as separate fields. OFDSyncQueueGroup and OFDUnblockQueue point to this
 * record, and log entries point back to it.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info {
	/// <summary>
	/// Информация о ККМ в ОФД
	/// </summary>
	public class OFDInfo : AbstractDataObject {
		/// <summary>
		/// Тип ОФД
		/// </summary>
		public virtual OFDType OFDType { get; set; }

		/// <summary>
		/// Each OFD record belongs to exactly one registration card.
		/// </summary>
		public virtual AbstractRegistrationCard RegistrationCard { get; set; }

		/// <summary>
		/// Системный идентификатор ККМ
		/// </summary>
		public virtual long SystemId { get; set; }

		/// <summary>
		/// Секретный ключ для связи с ОФД
		/// </summary>
		public virtual long Token { get; set; }

		/// <summary>
		/// Номер отправляемого запроса
		/// </summary>
		public virtual int ReqNum { get; set; }

		/// <summary>
		/// Режим обмена с ОФД
		/// </summary>
		public virtual OFDMode Mode { get; set; }

		/// <summary>
		/// Дата/Время смены режима обмена ОФД
		/// </summary>
		public virtual DateTime ModeChangedDateTime { get; set; }

		/// <summary>
		/// Статус ККМ
		/// </summary>
		public virtual OFDStatus Status { get; set; }

		/// <summary>
		/// Последняя запись о состоянии ККМ в лог-журнале состояний ККМ ОФД
		/// </summary>
		public virtual OFDStatusLog ActualStatusLog { get; set; }
	}
}
