/*
 * Holds one parsed ticket line as a settable record: price, quantity, amounts, section, codes,
 * texts, its taxes and an optional discount and markup.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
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
        public string FinalizedText { get; set; }
        public ParsedTax[] ParsedTaxes { get; set; }
        public ParsedModifier Discount { get; set; }
        public ParsedModifier Markup { get; set; }

        public ParsedItem()
        {
            // Empty array, not null, so the taxes can be looped over before any are assigned;
            // Discount and Markup get no default and stay null.
            ParsedTaxes = new ParsedTax[]{};
        }
    }
}
