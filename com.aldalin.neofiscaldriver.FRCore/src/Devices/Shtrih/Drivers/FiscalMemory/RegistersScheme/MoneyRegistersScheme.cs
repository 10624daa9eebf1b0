/*
 * Builds the ordered list of money registers in Scheme: ticket-level groups first, then matching
 * session-level groups, then absolute and last-session entries. Filler entries pad the list to 256
 * before later groups are added. LinkItems is then called for each register kind that has both a
 * ticket and a session group. A final pad takes the list to 512 entries.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme
{
    public class MoneyRegistersScheme : AbstractRegistersScheme
	{
		/// <summary>
		/// The sections and paymentTypes lists decide how many registers the section and
		/// payment-type groups get. Each of those groups is appended twice, once for the ticket
		/// place and once for the session place.
		/// </summary>
		public MoneyRegistersScheme(IList<Section> sections, IList<PaymentType> paymentTypes)
		{
			AppendSectionRegisters			(RegisterPlace.IN_TICKET,				sections);
			AppendModifierRegisters			(RegisterPlace.IN_TICKET);

			AppendPaymentTypeRegisters		(RegisterPlace.IN_TICKET,				paymentTypes);
			AppendTaxTurnoverRegisters		(RegisterPlace.IN_TICKET);
			AppendTaxRegisters				(RegisterPlace.IN_TICKET);

			// The ticket cash sum goes after all ticket-level groups and before the first
			// session-level group.
			AppendSimpleRegister			(RegisterType.CASH_SUM,					RegisterPlace.IN_TICKET);

			AppendSectionRegisters			(RegisterPlace.IN_SESSION,				sections);
			AppendModifierRegisters			(RegisterPlace.IN_SESSION);

			AppendPaymentTypeRegisters		(RegisterPlace.IN_SESSION,				paymentTypes);
			AppendTaxTurnoverRegisters		(RegisterPlace.IN_SESSION);
			AppendTaxRegisters				(RegisterPlace.IN_SESSION);

			// This cash sum is absolute rather than per session, even though it sits among the
			// session-level groups.
			AppendSimpleRegister			(RegisterType.CASH_SUM,					RegisterPlace.ABSOLUTE);

			AppendMoneyPlacementRegisters	(RegisterPlace.IN_SESSION);

			AppendSimpleRegister			(RegisterType.NON_NULLABLE_SUM_BEFORE_FISCALIZATION, RegisterPlace.ABSOLUTE);

			AppendLastWorkSessionRegisters	(RegisterPlace.IN_LAST_SESSION);

			AppendCancelledRegisters		(RegisterPlace.IN_SESSION);
			

			// Adds UNDEFINED absolute entries until the list holds 256, so the next group starts
			// at index 256. For example, 200 entries get 56 fillers. At 256 or more, nothing is
			// added.
			while (Scheme.Count < 256)
				AppendSimpleRegister		(RegisterType.UNDEFINED,				RegisterPlace.ABSOLUTE);


			AppendRequestItemModifierRegisters			(RegisterPlace.IN_SESSION);
			AppendRequestModifierRegisters				(RegisterPlace.IN_SESSION);

			AppendTaxTurnoverWithoutTaxRegisters		(RegisterPlace.IN_TICKET);
			AppendTaxTurnoverWithoutTaxRegisters		(RegisterPlace.IN_SESSION);
			AppendRequestAmountRegisters				(RegisterPlace.IN_SESSION);
			AppendRequestChangeRegisters				(RegisterPlace.IN_SESSION);

			// Linking runs after every append, so the without-tax turnover groups added past the
			// padding are included. Each call filters Scheme by item type and by place.
			LinkItems			(Scheme.OfType<Items.SectionRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.SectionRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));

			LinkItems			(Scheme.OfType<Items.Modifiers.ModifierRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.Modifiers.ModifierRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));

			LinkItems			(Scheme.OfType<Items.PaymentTypeRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.PaymentTypeRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));

			LinkItems			(Scheme.OfType<Items.Taxes.TaxGroupRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.Taxes.TaxGroupRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));

			LinkItems			(Scheme.OfType<Items.Taxes.TaxGroupTurnoverRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.Taxes.TaxGroupTurnoverRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));

			LinkItems			(Scheme.OfType<Items.Taxes.TaxGroupTurnoverWithoutTaxRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_TICKET),
								 Scheme.OfType<Items.Taxes.TaxGroupTurnoverWithoutTaxRegisterSchemeItem> ().Where (x => x.Place == RegisterPlace.IN_SESSION));



			// Pads up to 512 the same way. If the list is already at 512 or more, nothing is
			// added.
			while (Scheme.Count < 512)
				AppendSimpleRegister		(RegisterType.UNDEFINED,				RegisterPlace.ABSOLUTE);
		}
	}
}
