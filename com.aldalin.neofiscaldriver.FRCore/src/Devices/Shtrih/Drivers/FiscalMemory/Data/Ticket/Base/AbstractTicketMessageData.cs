/*
 * Abstract base for ticket message data that adds an operation type to the common message data.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base
{
  public abstract class AbstractTicketMessageData : AbstractMessageData
  {
    public OperationType OperationType { get; set; }
  }
}
