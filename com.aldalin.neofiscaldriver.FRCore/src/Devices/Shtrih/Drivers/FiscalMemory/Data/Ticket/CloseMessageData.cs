/*
 * Data for closing a ticket. It builds on RegistersMessageData and adds the ticket total, the
 * change given, the payments, a modifier with the amount it applies to, customer contact fields
 * and a free-form tag. Every member is a plain auto-property with no checks.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Items;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
	public class CloseMessageData : RegistersMessageData
	{
		public decimal Amount { get; set; }

		public decimal ChangeAmount { get; set; }

		/// <summary>
		/// Array of payment entries, one element per payment type value.
		/// </summary>
		public PaymentTypeValue[] Payments { get; set; }

		public ModifierType ModifierType { get; set; }

		public decimal ModifierAffectedAmount { get; set; }

		public string CustomerEmail { get; set; }

		public string CustomerPhone { get; set; }

		public string CustomerBIN { get; set; }

		public string Tag { get; set; }
	}
}
