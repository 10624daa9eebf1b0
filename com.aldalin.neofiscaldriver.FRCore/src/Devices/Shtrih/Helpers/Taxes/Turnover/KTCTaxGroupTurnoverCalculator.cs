/*
 * Computes per-tax-group turnover lines for a complex operation request. When the request has no
 * ticket-level taxes, each item's taxable entry is split across its taxes, and any general
 * modifier is then shared among the item tax groups. Otherwise the ticket's taxable entries are
 * split the same way. Every result is built lazily as the caller enumerates it.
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
    public class KTCTaxGroupTurnoverCalculator : ITaxGroupTurnoverCalculator
    {
        public IEnumerable<CalculatedTaxGroupTurnover> Calculate(AbstractComplexOperationRequest request)
        {
            return request.Taxes.IsEmpty() ? CalculateItemsTurnover(request) : CalculateTicketTurnover(request);
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateItemsTurnover(AbstractComplexOperationRequest request)
        {
            // Filled while item results are yielded, so the modifier step below sees every item
            // result only after the caller has enumerated all the items.
            List<CalculatedTaxGroupTurnover> calculatedItemsTaxGroupTurnovers = new List<CalculatedTaxGroupTurnover>();

            foreach (var taxableEntry in request.FetchItemTaxableEntries())
                foreach (var data in CalculateInternal(taxableEntry))
                {
                    calculatedItemsTaxGroupTurnovers.Add(data);
                    yield return data;
                }

            // Runs only when enumeration continues past the last item result.
            if (request.Modifier != null)
                foreach (var data in CalculateGeneralModifierTaxAggregationData(calculatedItemsTaxGroupTurnovers, request.Modifier))
                    yield return data;
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateGeneralModifierTaxAggregationData(List<CalculatedTaxGroupTurnover> calculatedItemsTaxGroupTurnovers, BaseModifierItem generalModifer)
        {
            List<Tax> taxes = generalModifer.Taxes ?? new List<Tax>();
            decimal calculatedItemsTaxGroupTurnoversSum = calculatedItemsTaxGroupTurnovers.Sum(x => x.AffectedSum);

            IEnumerable<IGrouping<TaxGroupData, CalculatedTaxGroupTurnover>> groups = calculatedItemsTaxGroupTurnovers.GroupBy(x => x.TaxGroup);
            foreach (var taxGroup in groups)
            {
                // A group's share is its turnover over the total. For groups A=300 and B=100 the
                // ratios are 0.75 and 0.25. A zero total gives each group the whole modifier sum.
                decimal ratio = calculatedItemsTaxGroupTurnoversSum != 0 ? taxGroup.Sum(x => x.AffectedSum) / calculatedItemsTaxGroupTurnoversSum : 1;
                // Tax amounts are negated for a discount so that they carry the same sign as the
                // modifier sum.
                decimal taxshablonSum = taxes.Where(x => x.TaxGroup.Kind == taxGroup.Key.Kind).Sum(x => generalModifer is DiscountItem ? -x.Sum : x.Sum);

                // With a modifier sum of 50, the shares above round to 37.50 and 12.50.
                decimal turnover = Math.Round(ratio * generalModifer.AffectedSum(), 2, MidpointRounding.AwayFromZero);
                yield return new CalculatedTaxGroupTurnover(taxGroup.Key, turnover, turnover - taxshablonSum);
            }
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateTicketTurnover(AbstractComplexOperationRequest request)
        {
            return request.FetchTicketTaxableEntries().SelectMany(CalculateInternal);
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateInternal(TaxableEntry taxableEntry)
        {
            // An entry with no taxes yields no result, so its sum is not counted in any group.
            if (taxableEntry.AffectedTaxes.IsEmpty())
                yield break;

            decimal affectedSum = taxableEntry.AffectedSum;

            // Each tax is applied to what is left after the earlier taxes. A sum of 112 with taxes
            // 12 and then 0 yields (112, 100) and then (100, 100).
            foreach (var affectedTax in taxableEntry.AffectedTaxes)
            {
                yield return new CalculatedTaxGroupTurnover(affectedTax.TaxGroup, affectedSum, affectedSum - affectedTax.AffectedSum);
                affectedSum -= affectedTax.AffectedSum;
            }
        }
    }
}
