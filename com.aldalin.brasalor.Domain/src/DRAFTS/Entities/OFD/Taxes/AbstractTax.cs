/*
 * Base for a tax line. It holds the tax kind, the taxation regime, the percent as a whole long,
 * the amount, and whether the tax is included in the total. Subclasses attach it to an entry or to
 * an item.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes.Enums;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes {
	/// <summary>
	/// Налог 
	/// </summary>
	public abstract class AbstractTax : AbstractDataObject {
		protected AbstractTax() {
		}

		public virtual TaxType TaxType { get; set; }

		public virtual TaxationType TaxationType { get; set; }

		public virtual long Percent { get; set; }

		public virtual decimal Sum { get; set; }

		public virtual bool IsInTotalSum { get; set; }
	}
}
