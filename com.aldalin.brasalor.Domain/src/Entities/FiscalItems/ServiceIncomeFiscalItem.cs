using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек внесения средств для внутреннего использования.
    /// </summary>
    public class ServiceIncomeFiscalItem : SimpleFiscalItem, IReversableFiscalItem
    {
    }
}
