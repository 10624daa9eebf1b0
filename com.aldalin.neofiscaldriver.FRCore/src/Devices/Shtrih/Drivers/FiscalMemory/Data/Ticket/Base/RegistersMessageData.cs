/*
 * Abstract ticket data with tax groups and a text; Taxes starts as an empty array rather than
 * null.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base
{
  public abstract class RegistersMessageData : AbstractTicketMessageData
  {
    public TaxGroupData[] Taxes { get; set; }

    public string Text { get; set; }

    protected RegistersMessageData() => Taxes = new TaxGroupData[0];
  }
}
