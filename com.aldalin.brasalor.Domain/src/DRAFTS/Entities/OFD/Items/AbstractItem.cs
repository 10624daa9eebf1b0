/*
 * Base for priced receipt lines: a name, a sum and a list of ItemTax records. Commodities and
 * modifiers both derive from it. Taxes is not created by the constructor, so it is null until
 * assigned.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes;
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items {
	/// <summary>
	/// Ассортимент
	/// </summary>
	public abstract class AbstractItem : AbstractDataObject {
		protected AbstractItem() {
		}

		public virtual string Name { get; set; }

		public virtual decimal Sum { get; set; }

		public virtual IList<ItemTax> Taxes { get; set; }
	}
}
