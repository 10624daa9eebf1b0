/*
 * Holds the data for one parsed ticket line and its taxes. ParsedItem keeps the price, quantity,
 * amount, section and text. FinalizedAmount, Amount and ParsedTaxes stay settable after
 * construction, while ParsedTax pairs a tax group with an optional sum.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.MPOS2.Ticket
{
    public class ParsedItem
    {
        public decimal Price { get; private set; }
        public decimal Quantity { get; private set; }
        public decimal Amount { get; set; }
        public decimal FinalizedAmount { get; set; }
        public Section Section { get; private set; }
        public string Text { get; private set; }
        public ParsedTax[] ParsedTaxes { get; set; }

        public ParsedItem(decimal price, decimal quantity, decimal amount, Section section, string text)
        {
            Price = price;
            Quantity = quantity;
            Amount = amount;
            // FinalizedAmount starts equal to amount and can then be changed on its own through
            // its public setter.
            FinalizedAmount = amount;
            Section = section;
            Text = text;
            // An empty array rather than null lets callers enumerate ParsedTaxes before any taxes
            // are assigned.
            ParsedTaxes = new ParsedTax[0];
        }
    }

    public class ParsedTax
    {
        /// <summary>
        /// Sum is nullable, so a tax group can be recorded without an amount.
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
