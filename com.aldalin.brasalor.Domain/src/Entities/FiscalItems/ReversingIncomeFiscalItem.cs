using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Cторнирующий фискальный чек внесения средств.
    /// </summary>
    public class ReversingIncomeFiscalItem : SimpleFiscalItem
    {
    }
}
