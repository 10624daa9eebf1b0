/*
 * Turns a TaxGroup table row into TaxGroupData for ticket data. A null row gives null rather than
 * a constructed object.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers
{
    public static class TaxGroupDataHelper
    {
        public static TaxGroupData CreateFrom(TaxGroup source)
        {
            return source == null ? null : new TaxGroupData(source);
        }
    }
}
