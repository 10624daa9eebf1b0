/*
 * Splits a fiscal operation request into per-tax-group turnover records. When the request has no
 * request-level taxes, item taxable entries are expanded and a general modifier's amount is then
 * spread over the item tax groups in proportion to their sums. Otherwise only the ticket-level
 * entries are expanded. Results are produced lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover
{
		public class KOFDTaxGroupTurnoverCalculator : ITaxGroupTurnoverCalculator
		{
				public IEnumerable<CalculatedTaxGroupTurnover> Calculate(AbstractComplexOperationRequest request)
				{
						// Any non-empty request-level tax list switches to ticket entries, and the
						// modifier is then ignored.
						return request.Taxes.IsEmpty() ? CalculateItemsTurnover(request) : CalculateTicketTurnover(request);
				}

				private static IEnumerable<CalculatedTaxGroupTurnover> CalculateItemsTurnover(AbstractComplexOperationRequest request)
				{
						var calculatedItemsTaxGroupTurnovers = new List<CalculatedTaxGroupTurnover>();

						foreach (var calculatedTaxGroupTurnover in request.FetchItemTaxableEntries().SelectMany(CalculateInternal))
						{
								// Items are kept while streaming so the modifier step, which runs
								// after every item is yielded, sees them all.
								calculatedItemsTaxGroupTurnovers.Add(calculatedTaxGroupTurnover);
								yield return calculatedTaxGroupTurnover;
						}

						if (request.Modifier != null)
						{
								foreach (var calculatedTaxGroupTurnover in
										CalculateGeneralModifierTaxAggregationData(calculatedItemsTaxGroupTurnovers, request.Modifier))
								{
										yield return calculatedTaxGroupTurnover;
								}
						}
				}

				private static IEnumerable<CalculatedTaxGroupTurnover> CalculateGeneralModifierTaxAggregationData(
						List<CalculatedTaxGroupTurnover> calculatedItemsTaxGroupTurnovers, BaseModifierItem generalModifer)
				{
						if (generalModifer.Taxes.IsEmpty())
							yield break;

						var allItemsAffectedSum = calculatedItemsTaxGroupTurnovers.Sum(x => x.AffectedSum);

						var taxGroupTurnovers = calculatedItemsTaxGroupTurnovers.GroupBy(x => x.TaxGroup);

						foreach (var taxGroupGroup in taxGroupTurnovers)
						{
								// This is each group's share of the item total; a zero total falls
								// back to 1, avoiding division by zero. For example, groups of 60
								// and 40 give 0.6 and 0.4.
								var modifierMultiplier = allItemsAffectedSum != 0 ? taxGroupGroup.Sum(x => x.AffectedSum) / allItemsAffectedSum : 1;

	                            // Modifier taxes match by group kind, not group instance, and are
	                            // negated for a discount.
	                            var taxRate = generalModifer.Taxes.Where(x => x.TaxGroup.Kind == taxGroupGroup.Key.Kind).Sum(
										x => generalModifer is DiscountItem ? -x.Sum : x.Sum);

								// A modifier sum of 10 splits into 6.00 and 4.00, rounded to cents
								// with halves away from zero.
								var modifierValue = Math.Round(modifierMultiplier * generalModifer.AffectedSum(), 2, MidpointRounding.AwayFromZero);

								yield return new CalculatedTaxGroupTurnover(taxGroupGroup.Key, modifierValue, modifierValue - taxRate);
						}
				}

				private static IEnumerable<CalculatedTaxGroupTurnover> CalculateTicketTurnover(AbstractComplexOperationRequest request)
				{
						return request.FetchTicketTaxableEntries().SelectMany(CalculateInternal);
				}

				private static IEnumerable<CalculatedTaxGroupTurnover> CalculateInternal(TaxableEntry taxableEntry)
				{
						if (taxableEntry.AffectedTaxes.IsEmpty())
								yield break;

						var taxSum = taxableEntry.AffectedSum;

						foreach (var affectedTax in taxableEntry.AffectedTaxes)
						{
								// Taxes apply in order on a shrinking base: 100 with taxes 10 then
								// 5 yields (100, 90), then (90, 85).
								yield return new CalculatedTaxGroupTurnover(affectedTax.TaxGroup, taxSum, taxSum - affectedTax.AffectedSum);

								taxSum -= affectedTax.AffectedSum;
						}
				}
		}
}
