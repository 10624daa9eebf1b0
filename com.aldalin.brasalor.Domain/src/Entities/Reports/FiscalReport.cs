/*
 * Period report for one cash register registration card, bounded by the work sessions that open
 * and close the covered span; the number, period dates, currency, creation time and report bytes
 * come from the base classes.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public class FiscalReport : PeriodReport
    {
        /// <summary>
        /// Карточка регистрации ККМ.
        /// </summary>
        public virtual AbstractRegistrationCard RegistrationCard { get; set; }

        /// <summary>
        /// Сессия открытия смены.
        /// </summary>
        public virtual WorkSession StartWorkSession { get; set; }

        /// <summary>
        /// Сессия закрытия смены.
        /// </summary>
        public virtual WorkSession EndWorkSession { get; set; }
    }
}
