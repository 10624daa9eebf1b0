/*
 * Splits an operation's sums into turnovers per tax group. Taxes given for the whole ticket are
 * used when present; otherwise each item is processed and any general modifier is then spread over
 * the item tax groups. Each taxable entry goes through a cascade: every tax sees the sum left
 * after the taxes before it. All results are produced lazily, as they are enumerated.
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
    public class WOFDTaxGroupTurnoverCalculator : ITaxGroupTurnoverCalculator
    {
        /// <summary>
        ///     Если есть item с налогами, считаем сумму по item, иначе считаем по taxOf в чеке + рассчитываем пропорционально
        ///     поглощениям или добавляем
        /// </summary>
        public IEnumerable<CalculatedTaxGroupTurnover> Calculate(AbstractComplexOperationRequest request)
        {
            // Item-level calculation is used only when the request carries no ticket-level taxes.
            return request.Taxes.IsEmpty() ? CalculateItemsTurnover(request) : CalculateTicketTurnover(request);
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateItemsTurnover(AbstractComplexOperationRequest request)
        {
            // Item results are kept as they are yielded so the general modifier can be shared out
            // after the last item; that part runs only if the caller enumerates to the end.
            var calculatedItemsTaxGroupTurnovers = new List<CalculatedTaxGroupTurnover>();
            foreach (var taxableEntry in request.FetchItemTaxableEntries())
            {
                foreach (var calculatedTaxGroupTurnover in CalculateInternal(taxableEntry))
                {
                    calculatedItemsTaxGroupTurnovers.Add(calculatedTaxGroupTurnover);
                    yield return calculatedTaxGroupTurnover;
                }
            }

            if (request.Modifier != null)
            {
                var calculatedGeneralModifierTaxAggregationData =
                    CalculateGeneralModifierTaxAggregationData(calculatedItemsTaxGroupTurnovers, request.Modifier);
                foreach (var calculatedGeneralModifierTaxAggregationDatum in calculatedGeneralModifierTaxAggregationData)
                {
                    yield return calculatedGeneralModifierTaxAggregationDatum;
                }
            }
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateGeneralModifierTaxAggregationData(
            List<CalculatedTaxGroupTurnover> calculatedItemsTaxGroupTurnovers, BaseModifierItem generalModifer)
        {
            // A modifier without taxes adds no turnovers, even though it changes the amount.
            if (generalModifer.Taxes.IsEmpty()) yield break;

            var totalItemsSum = calculatedItemsTaxGroupTurnovers.Sum(x => x.AffectedSum);
            var groups = calculatedItemsTaxGroupTurnovers.GroupBy(x => x.TaxGroup);
            foreach (var group in groups)
            {
                var taxGroup = group.Key;
                // Each group's share is its part of the item total: groups of 60 and 40 give 0.6
                // and 0.4. If the total is zero, every group gets the whole modifier.
                var ratio = totalItemsSum != decimal.Zero
                    ? @group.Sum(x => x.AffectedSum) / totalItemsSum
                    : decimal.One;
                // Taxes are matched by group kind, while the grouping uses the TaxGroup key
                // itself. Tax sums from a DiscountItem are negated.
                var generalModifierTaxForGroupSum = generalModifer.Taxes
                    .Where(x => x.TaxGroup.Kind == taxGroup.Kind)
                    .Sum(x => generalModifer is DiscountItem ? -x.Sum : x.Sum);
                var roundedAffectedSum = ratio * generalModifer.AffectedSum();
                // Each share is rounded on its own, so the shares may not add up exactly to the
                // modifier sum. For example, 10 split as 0.6 and 0.4 gives 6.00 and 4.00.
                var affectedSum = Math.Round(roundedAffectedSum, 2, MidpointRounding.AwayFromZero);
                yield return new CalculatedTaxGroupTurnover(taxGroup, affectedSum, affectedSum - generalModifierTaxForGroupSum);
            }
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateTicketTurnover(AbstractComplexOperationRequest request)
        {
            var ticketTaxableEntries = request.FetchTicketTaxableEntries();
            // Ticket entries use the same cascade as items, and no modifier is shared out.
            return ticketTaxableEntries.SelectMany(CalculateInternal);
        }

        private static IEnumerable<CalculatedTaxGroupTurnover> CalculateInternal(TaxableEntry taxableEntry)
        {
            if (taxableEntry.AffectedTaxes.IsEmpty()) yield break;

            var sum = taxableEntry.AffectedSum;
            // With a sum of 100 and taxes of 10 and then 5, this yields (first group, 100, 90) and
            // (second group, 90, 85).
            foreach (var affectedTax in taxableEntry.AffectedTaxes)
            {
                yield return new CalculatedTaxGroupTurnover(affectedTax.TaxGroup, sum, sum - affectedTax.AffectedSum);
                sum -= affectedTax.AffectedSum;
            }
        }
    }
}
