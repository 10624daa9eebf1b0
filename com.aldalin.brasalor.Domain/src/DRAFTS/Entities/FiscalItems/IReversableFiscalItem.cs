namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems
{
    /// <summary>
    /// Фискальный чек, который может быть сторнирован.
    /// </summary>
    public interface IReversableFiscalItem
    {
    }
}
