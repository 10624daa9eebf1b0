using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек внесения средств.
    /// </summary>
    public class IncomeFiscalItem : SimpleFiscalItem, IReversableFiscalItem
    {
    }
}
