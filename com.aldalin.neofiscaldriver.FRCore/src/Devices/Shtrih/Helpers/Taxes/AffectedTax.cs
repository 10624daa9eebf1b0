/*
 * Pairs a tax group with the sum it applies to. Both values are set once in the constructor and
 * cannot be set from outside the class.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes
{
    public class AffectedTax
    {
        public TaxGroupData TaxGroup { get; private set; }
        public decimal AffectedSum { get; private set; }

        public AffectedTax(TaxGroupData taxGroup, decimal affectedSum)
        {
            TaxGroup = taxGroup;
            AffectedSum = affectedSum;
        }
    }
}
