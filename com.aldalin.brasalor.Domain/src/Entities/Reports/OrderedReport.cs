using System;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    /// <summary>
    /// Класс "Фискальный отчет с номером".
    /// </summary>
    [Serializable]
    public class OrderedReport : ReportBase
    {
        /// <summary>
        /// Номер.
        /// </summary>
        public virtual int Number { get; set; }
    }
}
