using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;
namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек выплаты средств.
    /// </summary>
    public class OutgoingFiscalItem : SimpleFiscalItem, IReversableFiscalItem
    {
    }
}
