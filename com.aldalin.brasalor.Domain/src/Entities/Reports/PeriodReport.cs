using System;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    /// <summary>
    /// Класс "Фискальный отчет по периоду времени".
    /// </summary>
    [Serializable]
    public class PeriodReport : OrderedReport
    {
        /// <summary>
        /// Начало периода.
        /// </summary>
        public virtual DateTime PeriodStart { get; set; }

        /// <summary>
        /// Конец периода.
        /// </summary>
        public virtual DateTime PeriodEnd { get; set; }

        /// <summary>
        /// Валюта документа.
        /// </summary>
        public virtual Currency Currency { get; set; }
    }
}
