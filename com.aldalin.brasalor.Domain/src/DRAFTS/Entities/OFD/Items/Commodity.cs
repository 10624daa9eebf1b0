/*
 * Goods line of a receipt, tied to a fiscal item entry. It holds a code, a section, a quantity, a
 * price, an optional excise stamp and at most one modifier, which may be a discount or a markup.
 */
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items {
	/// <summary>
	/// Позиция(товарная строка) чека
	/// </summary>
	public class Commodity : AbstractItem {
		public virtual Entry Entry { get; set; }

		/// <summary>
		/// Уникальный идентификатор в ККМ, соответствует полю ККМ: [PLUPoleItem::preti]
		/// </summary>
		public virtual long? Code { get; set; }

		/// <summary>
		/// Идентификатор секции в ОФД, соответствует полю ККМ: [PLUPoleItem::Sek2]
		/// </summary>
		public virtual string SectionCode { get; set; }
		
		/// <summary>
		/// Quantity is a whole long; no relation between Quantity, Price and the inherited Sum is
		/// computed in this class.
		/// </summary>
		public virtual long Quantity { get; set; }

		public virtual decimal Price { get; set; }

		public virtual AbstractModifier Modifier { get; set; }

		/// <summary>
		/// Акцизная марка
		/// </summary>
		public virtual string ExciseStamp { get; set; }

	}
}
