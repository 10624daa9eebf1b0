/*
 * Carries a tax parsed from a ticket: its sum, its percent and the matching tax group. The group
 * may be null, which ParsedTicket treats as an error and which stops it from recomputing the sum.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.AURIKA.Ticket
{
    public class ParsedTax
    {
        public Decimal Sum { get; private set; }
        public Decimal Percent { get; private set; }
        public TaxGroupData TaxGroup { get; private set; }

        public ParsedTax(Decimal sum, Decimal percent, TaxGroupData taxGroup)
        {
            Sum = sum;
            Percent = percent;
            TaxGroup = taxGroup;
        }
    }
}
