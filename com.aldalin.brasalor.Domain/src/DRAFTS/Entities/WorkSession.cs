/*
 * Numbered work shift on one registration card. It records the opening, requested-closing and
 * closing times, and the number of its first document.
 */
using System;
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities {
	/// <summary>
	/// Рабочая смена
	/// </summary>
	[Serializable]
	public class WorkSession : AbstractDataObject {
		public virtual AbstractRegistrationCard KKMRegistrationCard { get; set; }

		public virtual int Number { get; set; }

		public virtual DateTime OpeningDateTime { get; set; }

		public virtual DateTime? ClosureDateTime { get; set; }

		public virtual DateTime? RequestForClosingDateTime { get; set; }

		public virtual int FirstDocumentNumber { get; set; }

		#region Helper methods

		/// <summary>
		/// A shift counts as closed only once ClosureDateTime is set; RequestForClosingDateTime
		/// alone does not close it.
		/// </summary>
		public virtual bool IsClosed {
			get { return ClosureDateTime != null; }
		}

		/// <summary>
		/// Always the opposite of IsClosed.
		/// </summary>
		public virtual bool IsOpen {
			get { return !IsClosed; }
		}

		#endregion
	}
}
