using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек выплаты средств для внутреннего использования.
    /// </summary>
    public class ServiceOutgoingFiscalItem : SimpleFiscalItem, IReversableFiscalItem
    {
    }
}
