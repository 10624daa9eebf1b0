/*
 * Log record of one advertising text received for a register. It stores the request type and ad
 * type as plain strings, which can hold the Code of a TicketAdRequestType or TicketAdType and be
 * resolved with GetByCode. It also keeps the ad text, its version, and when the request was made.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.Entities.KKMs;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.TicketAds {
	/// <summary>
	/// Лог рекламных текстов на билетах
	/// </summary>
	public class TicketAdLog : AbstractDataObject {
		public virtual KKM KKM { get; set; }

		/// <summary>
		/// тип запроса
		/// </summary>
		public virtual string RequestType { get; set; }

		/// <summary>
		/// тип рекламы
		/// </summary>
		public virtual string AdType { get; set; }

		/// <summary>
		/// текст рекламного сообщения
		/// </summary>
		public virtual string AdText { get; set; }

		/// <summary>
		/// версия рекламного сообщения
		/// </summary>
		public virtual long AdVersion { get; set; }

		/// <summary>
		/// дата обращения
		/// </summary>
		public virtual DateTime RegistrationDateTime { get; set; }
	}
}
