/*
 * Parking domain subtype for a fiscal item, holding start and end times as non-nullable values.
 */
using System;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains {
	/// <summary>
	/// Доменная парковка
	/// </summary>
	public class Parking : AbstractDomain {
		public virtual DateTime StartDateTime { get; set; }
		public virtual DateTime EndDateTime { get; set; }
	}
}
