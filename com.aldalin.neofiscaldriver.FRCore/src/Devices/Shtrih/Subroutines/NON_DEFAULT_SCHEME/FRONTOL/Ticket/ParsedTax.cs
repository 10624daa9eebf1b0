/*
 * Pairs a tax group with an optional tax sum, both fixed at construction.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
    public class ParsedTax
    {
        /// <summary>
        /// Nullable, so a tax group can be recorded without a sum being known.
        /// </summary>
        public decimal? Sum { get; private set; }
        public TaxGroupData TaxGroup { get; private set; }

        public ParsedTax(TaxGroupData taxGroup, decimal? sum)
        {
            TaxGroup = taxGroup;
            Sum = sum;
        }
    }
}
