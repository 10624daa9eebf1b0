using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек об обмене.
    /// </summary>
    public class ExchangeFiscalItem : AbstractFiscalItem, IReversableFiscalItem
    {
    }
}
