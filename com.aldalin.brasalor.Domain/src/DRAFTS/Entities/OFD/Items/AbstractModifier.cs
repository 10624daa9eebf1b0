/*
 * Base for price modifiers. Because it is itself an item, it carries a name, a sum and taxes.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items {
	/// <summary>
	/// Модификатор
	/// </summary>
	public abstract class AbstractModifier : AbstractItem {
		protected AbstractModifier() {
		}
	}
}
