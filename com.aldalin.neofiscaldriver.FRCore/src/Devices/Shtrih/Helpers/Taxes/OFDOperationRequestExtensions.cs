/*
 * Turns a complex operation request into taxable entries, each pairing a signed sum with per-group
 * tax amounts. Items are walked with each item's own modifier right after it, and discount items
 * count negatively in both sum and taxes. Item entries come first, then one ticket-wide entry,
 * then the request's own modifier, all produced lazily through iterators.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes
{
    /// <summary>
    /// OFD operation request extensions
    /// </summary>
    public static class OFDOperationRequestExtensions
    {
        /// <summary>
        /// Affected sum of the item
        /// </summary>
        /// <param name="source">Item</param>
        /// <returns>Sum</returns>
        public static decimal AffectedSum(this BaseItem source)
        {
            // Only discounts reduce the total: a DiscountItem, or any type derived from it, with
            // Sum 10 gives -10, while any other item keeps its stored sign.
            return source is DiscountItem ? -source.Sum : source.Sum;
        }

        /// <summary>
        /// Fetch all taxable entries
        /// </summary>
        /// <param name="source">Source entity</param>
        /// <returns>Taxable entries</returns>
        public static IEnumerable<TaxableEntry> FetchTaxableEntries(this AbstractComplexOperationRequest source)
        {
            // Enumeration is deferred, so the request is read when the caller iterates, not when
            // this method is called.
            foreach (TaxableEntry value in source.FetchItemTaxableEntries())
                yield return value;

            // Ticket entries follow every item entry, giving the order: items, then the ticket
            // total, then the request modifier.
            foreach (TaxableEntry value in source.FetchTicketTaxableEntries())
                yield return value;
        }

        /// <summary>
        /// Fetch item taxable entries
        /// </summary>
        /// <param name="source">Request</param>
        /// <returns>Item taxable entries</returns>
        public static IEnumerable<TaxableEntry> FetchItemTaxableEntries(this AbstractComplexOperationRequest source)
        {
            // Yields one entry per commodity item and one per item modifier, in the interleaved
            // order produced by EnumerateItems.
            foreach (BaseItem item in source.EnumerateItems())
            {
                yield return ConstructItemTaxableEntry(item);
            }
        }

        /// <summary>
        /// Fetch ticket taxable entries
        /// </summary>
        /// <param name="source">Request</param>
        /// <returns>Ticket taxable entries</returns>
        public static IEnumerable<TaxableEntry> FetchTicketTaxableEntries(this AbstractComplexOperationRequest source)
        {
            // The ticket entry is yielded even when the request has no items, in which case its
            // sum is 0.
            yield return ConstructTicketTaxableEntry(source);

            // The request-level modifier is not part of the ticket sum. It is emitted as a
            // separate entry and is negated if it is a DiscountItem.
            if (source.Modifier != null)
                yield return ConstructItemTaxableEntry(source.Modifier);
        }

        private static TaxableEntry ConstructItemTaxableEntry(BaseItem source)
        {
            // The same DiscountItem check flips both the sum and every tax amount, so they keep
            // the same sign.
            return new TaxableEntry(source.AffectedSum(), ConstructAffectedTax(source.Taxes, source is DiscountItem));
        }

        private static TaxableEntry ConstructTicketTaxableEntry(AbstractComplexOperationRequest source)
        {
            // Example: items of 100 and 50, where the first has a discount modifier of 10, give
            // 100 - 10 + 50 = 140. The request's taxes are taken as stored.
            return new TaxableEntry(source.EnumerateItems().Sum(x => x.AffectedSum()), ConstructAffectedTax(source.Taxes, false));
        }

        private static IEnumerable<AffectedTax> ConstructAffectedTax(IEnumerable<Tax> source, bool isReducing)
        {
            // Select is lazy, so new AffectedTax objects are built each time the result is
            // enumerated. The tax group is copied unchanged and only the amount's sign can change.
            return source.Select(tax => new AffectedTax(tax.TaxGroup, isReducing ? -tax.Sum : tax.Sum));
        }

        private static IEnumerable<BaseItem> EnumerateItems(this AbstractComplexOperationRequest source)
        {
            // Each element of Items is treated as a CommodityItem, and its modifier is yielded
            // right after it so an item and its adjustment stay adjacent.
            foreach (CommodityItem item in source.Items)
            {
                yield return item;

                // An item without a modifier contributes just one element.
                if (item.Modifier != null)
                    yield return item.Modifier;
            }
        }
    }
}
