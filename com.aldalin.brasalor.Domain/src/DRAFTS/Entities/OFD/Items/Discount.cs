/*
 * Modifier marking a discount; it adds nothing to AbstractModifier.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items {		
	public class Discount : AbstractModifier {		
	}
}
