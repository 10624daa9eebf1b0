/*
 * Tax attached to a fiscal item entry rather than to a single item.
 */
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes {		
	public class EntryTax : AbstractTax {		
		public virtual Entry Entry { get; set; }
	}
}
