/*
 * Works out per-tax-group turnover, with and without tax, for a complex operation request.
 * Calculate picks a strategy and then sums the resulting rows per tax group. When the request
 * carries its own taxes, each group's turnover is worked back from the summed tax amount and the
 * group's percent. Otherwise turnover comes from the taxable sums attached to items, item
 * modifiers and the request modifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover
{
    public class AOFDTaxGroupTurnoverCalculator : ITaxGroupTurnoverCalculator
    {
        /// <summary>
        /// One turnover row from a single source; Calculate later merges rows that share a tax
        /// group.
        /// </summary>
        private class CalculatedTurnoverData
        {
            public TaxGroupData TaxGroup { get; set; }
            public decimal AffectedTurnover { get; set; }
            public decimal AffectedTurnoverWithoutTax { get; set; }
        }

        /// <summary>
        /// One tax line paired with the amount it applies to. Discount modifiers store both sums
        /// negated, so they lower the totals.
        /// </summary>
        private class TaxEntry
        {
            public TaxGroupData TaxGroup { get; set; }
            public decimal AffectedTaxableSum { get; set; }
            public decimal AffectedTaxSum { get; set; }
        }

        public IEnumerable<CalculatedTaxGroupTurnover> Calculate(AbstractComplexOperationRequest request)
        {
            // Several rows can share a group, for example an item tax and a modifier tax. Grouping
            // here yields a single result per group with both sums added.
            return CalculateTurnover(request).GroupBy(x => x.TaxGroup).Select(x => new CalculatedTaxGroupTurnover(x.Key, x.Sum(y => y.AffectedTurnover), x.Sum(y => y.AffectedTurnoverWithoutTax)));
        }

        private static IEnumerable<CalculatedTurnoverData> CalculateTurnover(AbstractComplexOperationRequest request)
        {
            // Request-level taxes take precedence, and item taxes are then not read at all.
            return !request.Taxes.IsEmpty() ? CalculateByGeneralTaxes(request) : CalculateByIndividualTaxes(request);
        }

        private static IEnumerable<CalculatedTurnoverData> CalculateByIndividualTaxes(AbstractComplexOperationRequest source)
        {
            // Item taxes come first, then item modifiers, then the request's own modifier. Each
            // tax line becomes its own row, with no merging until Calculate.
            return new List<TaxEntry>()
                .Concat(SOURCE_ITEMS_TAXES(source))
                .Concat(SOURCE_ITEMS_MODIFIER_TAXES(source))
                .Concat(SOURCE_MODIFIER_TAXES(source))
                .Select(x => new CalculatedTurnoverData
                {
                    TaxGroup = x.TaxGroup,
                    AffectedTurnover = CALCULATE_AFFECTED_TURNOVER(x),
                    AffectedTurnoverWithoutTax = CALCULATE_AFFECTED_TURNOVER_WITHOUT_TAX(x)
                });
        }

        private static decimal CALCULATE_AFFECTED_TURNOVER(TaxEntry source)
        {
            return source.AffectedTaxableSum;
        }

        /// <summary>
        /// With a taxable sum of 120 and a tax of 20, this gives 100.
        /// </summary>
        private static decimal CALCULATE_AFFECTED_TURNOVER_WITHOUT_TAX(TaxEntry source)
        {
            return source.AffectedTaxableSum - source.AffectedTaxSum;
        }

        private static IEnumerable<CalculatedTurnoverData> CalculateByGeneralTaxes(AbstractComplexOperationRequest source)
        {
            // Only tax amounts are used here. The request Amount stored in AffectedTaxableSum is
            // ignored, and the tax sum is divided back through the percent.
            return new List<TaxEntry>()
                .Concat(SOURCE_TAXES(source))
                .Concat(SOURCE_MODIFIER_TAXES(source))
                .GroupBy(x => x.TaxGroup)
                .Select(groupedData =>
                {
                    var taxGroupData = groupedData.Key;
                    // Discount entries are already negative, so they reduce the group's tax before
                    // the turnover is derived.
                    var affectedSum = groupedData.Sum(x => x.AffectedTaxSum);

                    return new CalculatedTurnoverData
                    {
                        TaxGroup = taxGroupData,
                        AffectedTurnover = CALCULATE_AFFECTED_TURNOVER(affectedSum, taxGroupData.Percent),
                        AffectedTurnoverWithoutTax = CALCULATE_AFFECTED_TURNOVER_WITHOUT_TAX(affectedSum, taxGroupData.Percent)
                    };
                });
        }

        private static decimal CALCULATE_AFFECTED_TURNOVER(decimal affectedSum, decimal percent)
        {
            // A tax of 20 at 20 percent gives (120 × 20) / 20 = 120. A zero percent cannot be
            // divided by, so it yields 0.
            return percent != 0 ? ROUND_UP((100 + percent) * affectedSum / percent) : 0m;
        }

        private static decimal CALCULATE_AFFECTED_TURNOVER_WITHOUT_TAX(decimal affectedSum, decimal percent)
        {
            // A tax of 10 at 3 percent gives 1000 / 3 = 333.333…, which rounds to 333.33.
            return percent != 0 ? ROUND_UP(100 * affectedSum / percent) : 0m;
        }

        private static decimal ROUND_UP(decimal value)
        {
            // Rounds to two decimals, with midpoints moving away from zero, so 0.125 becomes 0.13
            // and -0.125 becomes -0.13.
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        private static IEnumerable<TaxEntry> SOURCE_TAXES(AbstractComplexOperationRequest source)
        {
            return FETCH_TAX_ENTRIES(source);
        }

        private static IEnumerable<TaxEntry> SOURCE_MODIFIER_TAXES(AbstractComplexOperationRequest source)
        {
            return FETCH_TAX_ENTRIES(source.Modifier);
        }

        private static IEnumerable<TaxEntry> SOURCE_ITEMS_TAXES(AbstractComplexOperationRequest source)
        {
            return source.Items.SelectMany(FETCH_TAX_ENTRIES);
        }

        private static IEnumerable<TaxEntry> SOURCE_ITEMS_MODIFIER_TAXES(AbstractComplexOperationRequest source)
        {
            // An item with a null Modifier adds no entries, because the modifier overload treats
            // null as having no taxes.
            return source.Items.SelectMany(x => FETCH_TAX_ENTRIES(x.Modifier));
        }

        private static IEnumerable<TaxEntry> FETCH_TAX_ENTRIES(AbstractComplexOperationRequest source)
        {
            // Null Taxes is treated as an empty list, so such a source adds no entries.
            var taxes = source.Taxes ?? new List<Tax>();

            foreach (var tax in taxes)
            {
                yield return new TaxEntry { TaxGroup = tax.TaxGroup, AffectedTaxableSum = source.Amount, AffectedTaxSum = tax.Sum };
            }
        }

        private static IEnumerable<TaxEntry> FETCH_TAX_ENTRIES(CommodityItem source)
        {
            var taxes = source.Taxes ?? new List<Tax>();

            foreach (var tax in taxes)
            {
                yield return new TaxEntry { TaxGroup = tax.TaxGroup, AffectedTaxableSum = source.Sum, AffectedTaxSum = tax.Sum };
            }
        }

        private static IEnumerable<TaxEntry> FETCH_TAX_ENTRIES(BaseModifierItem source)
        {
            // The null-conditional operator covers an absent modifier as well as absent taxes.
            var taxes = source?.Taxes ?? new List<Tax>();

            foreach (var tax in taxes)
            {
                yield return new TaxEntry
                {
                    TaxGroup = tax.TaxGroup,
                    AffectedTaxableSum = source is DiscountItem ? -source.Sum : source.Sum,
                    AffectedTaxSum = source is DiscountItem ? -tax.Sum : tax.Sum
                };
            }
        }
    }
}
