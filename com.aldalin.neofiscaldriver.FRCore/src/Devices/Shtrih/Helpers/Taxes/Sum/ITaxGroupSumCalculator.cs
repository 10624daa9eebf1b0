using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum
{
    /// <summary>
    /// Computes a CalculatedTaxGroupSum from an affected amount and one TaxGroupData. An overload
    /// takes several groups and returns a sequence of results.
    /// </summary>
    public interface ITaxGroupSumCalculator
    {
        CalculatedTaxGroupSum Calculate(decimal affectedSum, TaxGroupData taxGroup);
        IEnumerable<CalculatedTaxGroupSum> Calculate(decimal affectedSum, IEnumerable<TaxGroupData> taxGroups);
    }
}
