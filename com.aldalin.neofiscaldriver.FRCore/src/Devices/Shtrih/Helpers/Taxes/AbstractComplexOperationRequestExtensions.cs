/*
 * Turns a complex operation request into flat TaxableEntry records, each pairing a signed sum with
 * the taxes it carries. Item entries come first, each item followed directly by its modifier, then
 * a single ticket entry and the ticket modifier's entry. Discount items have their sum and tax
 * sums negated, so they reduce totals. All sequences are lazy and read the request only when
 * iterated.
 */
using System.Collections.Generic;
using System.Linq;

using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes {
    public static class AbstractComplexOperationRequestExtensions {
        public static IEnumerable<TaxableEntry> FetchTaxableEntries(
            this AbstractComplexOperationRequest source
        ) {
            foreach (var entry in source.FetchItemTaxableEntries())
                yield return entry;
            foreach (var entry in source.FetchTicketTaxableEntries())
                yield return entry;
        }

        public static IEnumerable<TaxableEntry> FetchItemTaxableEntries(
            this AbstractComplexOperationRequest source
        ) {
            foreach (var item in source.Items) {
                yield return ConstructItemTaxableEntry(item);
                if (item.Modifier != null)
                    yield return ConstructItemTaxableEntry(item.Modifier);
            }
        }

        public static IEnumerable<TaxableEntry> FetchTicketTaxableEntries(
            this AbstractComplexOperationRequest source
        ) {
            // Emitted even when there are no items, in which case its sum is 0.
            yield return ConstructTicketTaxableEntry(source);

            if (source.Modifier != null)
                yield return ConstructItemTaxableEntry(source.Modifier);
        }

        /// <summary>
        /// A discount's taxes are negated along with its sum, so both reduce the totals.
        /// </summary>
        private static TaxableEntry ConstructItemTaxableEntry(BaseItem source) => new TaxableEntry(
            source.AffectedSum(),
            ConstructAffectedTax(source.Taxes, source is DiscountItem)
        );

        /// <summary>
        /// The ticket sum nets discounts against sales: items of 100 and 50 with a 30 discount
        /// modifier give 120.
        /// </summary>
        private static TaxableEntry ConstructTicketTaxableEntry(AbstractComplexOperationRequest source) =>
            new TaxableEntry(
                EnumerateItems(source).Sum(x => x.AffectedSum()),
                ConstructAffectedTax(source.Taxes, false)
            );

        /// <summary>
        /// isReducing flips each tax's sign: a tax of 5 on a discount becomes -5.
        /// </summary>
        private static IEnumerable<AffectedTax> ConstructAffectedTax(IEnumerable<Tax> source, bool isReducing) =>
            source.Select(
                tax =>
                    new AffectedTax(tax.TaxGroup, isReducing ? -tax.Sum : tax.Sum)
            );

        /// <summary>
        /// A discount of 100 yields -100; any other item keeps its sum.
        /// </summary>
        public static decimal AffectedSum(this BaseItem source) =>
            source is DiscountItem ? -source.Sum : source.Sum;

        /// <summary>
        /// Yields the same item-then-modifier order as FetchItemTaxableEntries, so the ticket total
        /// covers exactly those entries.
        /// </summary>
        private static IEnumerable<BaseItem> EnumerateItems(AbstractComplexOperationRequest source) {
            foreach (var item in source.Items) {
                yield return item;
                if (item.Modifier != null)
                    yield return item.Modifier;
            }
        }
    }

    public class TaxableEntry {
        public decimal AffectedSum { get; }
        public List<AffectedTax> AffectedTaxes { get; }

        public TaxableEntry(decimal affectedSum, IEnumerable<AffectedTax> affectedTaxes) {
            AffectedSum = affectedSum;
            // The taxes are copied into a list, so the lazy Select runs once rather than on each
            // read.
            AffectedTaxes = new List<AffectedTax>(affectedTaxes);
        }
    }
}
