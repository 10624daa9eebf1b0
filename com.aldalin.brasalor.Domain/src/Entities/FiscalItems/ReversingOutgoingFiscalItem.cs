using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Cторнирующий фискальный чек изъятия средств.
    /// </summary>
    public class ReversingOutgoingFiscalItem : SimpleFiscalItem
    {
    }
}
