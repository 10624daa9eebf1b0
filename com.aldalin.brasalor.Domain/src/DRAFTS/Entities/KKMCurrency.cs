/*
 * Serializable link row that pairs a register id with a currency id, stored as plain integers
 * rather than entity references.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities {
	/// <summary>
	/// Валюта ККМ
	/// </summary>
	[Serializable]
	public class KKMCurrency : AbstractDataObject {
		public virtual int KKMId { get; set; }

		public virtual int CurrencyId { get; set; }
	}
}
