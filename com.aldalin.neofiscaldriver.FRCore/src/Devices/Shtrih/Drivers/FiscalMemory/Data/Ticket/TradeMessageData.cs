/*
 * Ticket data for one trade item: amount, quantity, price and section row, plus identifying
 * strings such as excise stamp, label, product id, barcode and measure unit code. Taxes, text and
 * operation type come from its base classes.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
  public class TradeMessageData : RegistersMessageData
  {
    public decimal Amount { get; set; }

    public decimal Quantity { get; set; }

    public decimal Price { get; set; }

    public Section Section { get; set; }

    public string ExciseStamp { get; set; }

    public string PhysicalLabel { get; set; }

    public string ProductId { get; set; }

    public string Barcode { get; set; }

    public string MeasureUnitCode { get; set; }
  }
}
