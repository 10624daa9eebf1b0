using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems {
    /// <summary>
    /// Простой (компактный) чек
    /// </summary>
    public abstract class SimpleFiscalItem : AbstractFiscalItem {
    }
}
