namespace com.aldalin.brasalor.Domain.Entities.Events.Contexts
{
    /// <summary>
    /// Класс контекста события отправки Z-отчета на email.
    /// </summary>
    public class ZReportMailingEventContext
    {
        /// <summary>
        /// Идентификатор ККМ.
        /// </summary>
        public int KKMId { get; set; }

        /// <summary>
        /// Идентификатор закрытой рабочей смены.
        /// </summary>
        public int WorkSessionId { get; set; }
    }
}
