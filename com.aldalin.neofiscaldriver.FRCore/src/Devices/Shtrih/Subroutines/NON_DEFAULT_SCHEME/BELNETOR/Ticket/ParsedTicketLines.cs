/*
 * Holds the values parsed from ticket lines: each item keeps its price, quantity, amounts,
 * section, identifiers and text, plus its taxes and an optional discount. Taxes and the discount
 * are separate objects whose values are set only through their constructors and cannot change
 * afterwards.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.BELNETOR.Ticket
{
    public class ParsedModifier
    {
        public decimal? Sum { get; private set; }
        public decimal? Percent { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// Sum and percent are both nullable, so a modifier may carry either, both or neither; they
        /// are stored without checks.
        /// </summary>
        public ParsedModifier(decimal? sum, decimal? percent, string text)
        {
            Sum = sum;
            Percent = percent;
            Text = text;
        }
    }

    public class ParsedItem
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public decimal FinalizedAmount { get; set; }
        public Section Section { get; set; }
        public string ExciseStamp { get; set; }
        public string PhysicalLabel { get; set; }
        public string ProductId { get; set; }
        public string Barcode { get; set; }
        public string MeasureUnitCode { get; set; }
        public string Text { get; set; }
        public ParsedTax[] ParsedTaxes { get; set; }
        public ParsedModifier Discount { get; set; }
        /// <summary>
        /// Starts false and becomes true only through MarkAsAccepted; nothing here sets it back to
        /// false.
        /// </summary>
        public bool IsAccepted { get; private set; }
        public bool IsNotAccepted { get { return !IsAccepted; } }

        public ParsedItem()
        {
            // Starts as an empty array rather than null, so callers can loop over the taxes of an
            // item that has none.
            ParsedTaxes = new ParsedTax[0];
        }

        public void MarkAsAccepted()
        {
            IsAccepted = true;
        }
    }

    public class ParsedTax
    {
        public decimal Percent { get; private set; }
        public decimal? Sum { get; private set; }
        public TaxGroupData TaxGroup { get; private set; }

        /// <summary>
        /// Percent is required while sum may be null; all values are stored as given.
        /// </summary>
        public ParsedTax(TaxGroupData taxGroup, decimal percent, decimal? sum)
        {
            TaxGroup = taxGroup;
            Percent = percent;
            Sum = sum;
        }
    }
}
