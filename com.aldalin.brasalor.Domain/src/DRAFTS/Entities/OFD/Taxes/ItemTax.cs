/*
 * Tax attached to one item; AbstractItem.Taxes holds these records.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes {		
	public class ItemTax : AbstractTax {
		public virtual AbstractItem Item { get; set; }
	}
}
