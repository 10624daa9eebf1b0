/*
 * Serializable set of word forms used to name a currency in words. For both its primary and
 * secondary parts it holds the subjective case, the genitive singular and plural, and a kind, plus
 * a Kazakh subjective form for each part.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities {
	/// <summary>
	/// Описание валюты
	/// </summary>
	[Serializable]
	public class CurrencyDescription : AbstractDataObject {
		/// <summary>
		/// A plain integer id rather than a reference to a currency entity, as in KKMCurrency.
		/// </summary>
		public virtual int CurrencyId { get; set; }

		public virtual string PrimaryPartSubjectiveCase { get; set; }

		public virtual string PrimaryPartGenitiveOnly { get; set; }

		public virtual string PrimaryPartGenitivePlural { get; set; }

		public virtual string PrimaryPartKind { get; set; }

		public virtual string SecondaryPartSubjectiveCase { get; set; }

		public virtual string SecondaryPartGenitiveOnly { get; set; }

		public virtual string SecondaryPartGenitivePlural { get; set; }

		public virtual string SecondaryPartKind { get; set; }

		public virtual string PrimaryPartSubjectiveCaseKz { get; set; }

		public virtual string SecondaryPartSubjectiveCaseKz { get; set; }
	}
}
