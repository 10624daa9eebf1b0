/*
 * Modifier marking a markup; it adds nothing to AbstractModifier.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items {		
	public class Markup : AbstractModifier {		
	}
}
