using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    /// <summary>
    /// Класс "Формат X-отчета".
    /// </summary>
    public class XReport : PeriodReport
    {
        /// <summary>
        /// <param name="WorkSession">Рабочая сессия.</param>
        /// </summary>
        public virtual WorkSession WorkSession { get; set; }

        /// <summary>
        /// <param name="Cashier">Кассир, которому принадлежит отчет.</param>
        /// </summary>
        public virtual Cashier Cashier { get; set; }

        /// <summary>
        /// <param name="CashierWindow">Кассовое окно, которому принадлежит отчет.</param>
        /// </summary>
        public virtual CashierWindow CashierWindow { get; set; }

    }
}
