namespace com.aldalin.brasalor.Domain.Entities.Events.Contexts
{
    /// <summary>
    /// Класс контекста события отправки чека на email.
    /// </summary>
    public class CustomerBillMailingEventContext
    {
        /// <summary>
        /// Идентификатор фискального чека.
        /// </summary>
        public int FiscalItemId { get; set; }
    }
}
