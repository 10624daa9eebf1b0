/*
 * Data for opening a ticket; it adds nothing to its base class.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
	public class OpenMessageData : AbstractTicketMessageData
	{
	}
}
