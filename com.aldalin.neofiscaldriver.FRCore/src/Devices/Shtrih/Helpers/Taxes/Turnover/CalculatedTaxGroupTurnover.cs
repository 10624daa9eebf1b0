/*
 * Holds one tax group's turnover: the total affected sum and the same sum without tax. Values are
 * set only through the constructor and stored as given.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover
{
    /// <summary>
    /// Оборот по налоговой группе: сумма оборота и сумма оборота без налога
    /// </summary>
    public class CalculatedTaxGroupTurnover
    {
        public TaxGroupData TaxGroup { get; private set; }

        public decimal AffectedSum { get; private set; }

        public decimal AffectedSumWithoutTax { get; private set; }

        public CalculatedTaxGroupTurnover(TaxGroupData taxGroup, decimal affectedSum, decimal affectedSumWithoutTax)
        {
            TaxGroup = taxGroup;
            AffectedSum = affectedSum;
            AffectedSumWithoutTax = affectedSumWithoutTax;
        }
    }
}
