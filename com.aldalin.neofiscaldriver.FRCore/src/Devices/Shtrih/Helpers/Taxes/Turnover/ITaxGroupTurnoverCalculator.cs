using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover
{
    /// <summary>
    /// Derives tax group turnovers from a complex operation request, returning them as a sequence
    /// of CalculatedTaxGroupTurnover.
    /// </summary>
    public interface ITaxGroupTurnoverCalculator
    {
         IEnumerable<CalculatedTaxGroupTurnover> Calculate(AbstractComplexOperationRequest request);
    }
}
