namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover
{
    /// <summary>
    /// Обороты по налоговым группам для ОФД АО «Транстелеком»: считаются так же, как для KOFD.
    /// </summary>
    public class TTCTaxGroupTurnoverCalculator : KOFDTaxGroupTurnoverCalculator
    {
    }
}
