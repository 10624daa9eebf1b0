/*
 * Splits a tax-inclusive amount into per-group tax sums, treating the groups' combined percentage
 * as one rate. Results are yielded lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum {
    public class TaxGroupSumCalculator : ITaxGroupSumCalculator {
        public CalculatedTaxGroupSum Calculate(decimal affectedSum, TaxGroupData taxGroup) => Calculate(
            affectedSum,
            new [] { taxGroup }
        ).Single();

        public IEnumerable<CalculatedTaxGroupSum> Calculate(
            decimal affectedSum,
            IEnumerable<TaxGroupData> taxGroups
        ) {
            // Materialised because the groups are read twice, once for the total percent and once
            // for the loop.
            var materializedTaxGroups = taxGroups.ToList();
            // For 120 with groups of 10% and 10%, the net amount is 120 / 1.2 = 100.
            var pureAmount = affectedSum / (1 + materializedTaxGroups.Sum(x => x.Percent) / 100);
            foreach (var taxGroup in materializedTaxGroups) {
                yield return new CalculatedTaxGroupSum(
                    taxGroup,
                    Math.Round(pureAmount * taxGroup.Percent / 100, 2, MidpointRounding.AwayFromZero)
                );
            }
        }

    }

    public class CalculatedTaxGroupSum {
        public TaxGroupData TaxGroup { get; private set; }
        public decimal AffectedSum { get; private set; }

        public CalculatedTaxGroupSum(TaxGroupData taxGroup, decimal affectedSum) {
            TaxGroup = taxGroup;
            AffectedSum = affectedSum;
        }
    }
}
