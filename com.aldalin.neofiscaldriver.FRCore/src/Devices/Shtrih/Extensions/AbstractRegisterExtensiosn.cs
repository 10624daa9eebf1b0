/*
 * Extension methods that narrow a sequence of register scheme items by where the register lives,
 * by concrete item type, and by the section, tax group, modifier or operation type it belongs to.
 * Each method returns a deferred LINQ query, so filters can be chained, as in
 * items.InTicket().OfTaxGroup(group). Nothing is evaluated until the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions
{
	public static class AbstractRegisterExtensiosn
	{
		/// <summary>
		/// Keeps items whose Place equals the given value, and keeps the element type T, so the
		/// result can be chained with further typed filters.
		/// </summary>
		public static IEnumerable<T> In<T>(this IEnumerable<T> source, RegisterPlace place) where T : AbstractRegisterSchemeItem
		{
			return source.Where(x => x.Place == place);
		}
		public static IEnumerable<T> InTicket<T>(this IEnumerable<T> source) where T : AbstractRegisterSchemeItem
		{
			return source.In(RegisterPlace.IN_TICKET);
		}
		public static IEnumerable<T> InSession<T>(this IEnumerable<T> source) where T : AbstractRegisterSchemeItem
		{
			return source.In(RegisterPlace.IN_SESSION);
		}
		/// <summary>
		/// OfType first drops null entries and items of other types, then compares the modifier
		/// type by equality.
		/// </summary>
		public static IEnumerable<ModifierRegisterSchemeItem> OfModifier(this IEnumerable<AbstractRegisterSchemeItem> source, ModifierType modifierType)
		{
			return source.OfType<ModifierRegisterSchemeItem>().Where(x => x.ModifierType == modifierType);
		}
		/// <summary>
		/// Matches on the section Number rather than on the reference, so a different Section
		/// instance with the same number still selects the item.
		/// </summary>
		public static IEnumerable<SectionRegisterSchemeItem> OfSection(this IEnumerable<AbstractRegisterSchemeItem> source, Section section)
		{
			return source.OfType<SectionRegisterSchemeItem>().Where(x => x.Section.Number == section.Number);
		}
		public static IEnumerable<TaxGroupRegisterSchemeItem> OfTaxGroup(this IEnumerable<AbstractRegisterSchemeItem> source, TaxGroup taxGroup)
		{
			return source.OfType<TaxGroupRegisterSchemeItem>().Where(x => x.TaxGroup.Number == taxGroup.Number);
		}
		/// <summary>
		/// Selects by item type only; no payment type argument narrows the result.
		/// </summary>
		public static IEnumerable<PaymentTypeRegisterSchemeItem> ForPaymentType(this IEnumerable<AbstractRegisterSchemeItem> source)
		{
			return source.OfType<PaymentTypeRegisterSchemeItem>();
		}
		public static IEnumerable<TaxGroupTurnoverRegisterSchemeItem> OfTaxGroupTurnover(this IEnumerable<AbstractRegisterSchemeItem> source, TaxGroup taxGroup)
		{
			return source.OfType<TaxGroupTurnoverRegisterSchemeItem>().Where(x => x.TaxGroup.Number == taxGroup.Number);
		}
		public static IEnumerable<TicketCountRegisterSchemeItem> OfTicketCounts(this IEnumerable<AbstractRegisterSchemeItem> source)
		{
			return source.OfType<TicketCountRegisterSchemeItem>();
		}
		public static IEnumerable<TicketNumberRegisterSchemeItem> OfTicketNumbers(this IEnumerable<AbstractRegisterSchemeItem> source)
		{
			return source.OfType<TicketNumberRegisterSchemeItem>();
		}
		/// <summary>
		/// Filters a sequence that is already typed and keeps its element type T.
		/// </summary>
		public static IEnumerable<T> OfOperationType<T>(this IEnumerable<T> source, OperationType operationType) where T : OperationTypeRegisterSchemeItem
		{
			return source.Where(x => x.OperationType == operationType);
		}
	}
}
