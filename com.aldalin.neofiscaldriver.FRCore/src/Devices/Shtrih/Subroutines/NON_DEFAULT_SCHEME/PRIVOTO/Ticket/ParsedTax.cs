/*
 * Records a parsed tax line: its tax group, its rate percent and an optional sum, all set once by
 * the constructor.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.PRIVOTO.Ticket
{
    public class ParsedTax
    {
        public decimal Percent { get; private set; }
        /// <summary>
        /// Unlike Percent, Sum is nullable, so a tax can carry a rate with no amount.
        /// </summary>
        public decimal? Sum { get; private set; }
        public TaxGroupData TaxGroup { get; private set; }

        public ParsedTax(TaxGroupData taxGroup, decimal percent, decimal? sum)
        {
            TaxGroup = taxGroup;
            Percent = percent;
            Sum = sum;
        }
    }
}
