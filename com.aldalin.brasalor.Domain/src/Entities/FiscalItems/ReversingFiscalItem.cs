using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек типа сторно.
    /// </summary>
    public class ReversingFiscalItem : AbstractFiscalItem
    {
        /// <summary>
        /// Сторнируемый фискальный чек.
        /// </summary>
        public virtual AbstractFiscalItem ReversedFiscalItem { get; set; }
    }
}
