/*
 * Data for a modifier applied inside a ticket: its modifier type and amount, on top of
 * RegistersMessageData.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
	public class ModifierMessageData : RegistersMessageData
	{
		public ModifierType Type { get; set; }

		public decimal Amount { get; set; }
	}
}
