using System;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    /// <summary>
    /// Базовый класс фискального отчета.
    /// </summary>
    [Serializable]
    public abstract class ReportBase : AbstractDataObject
    {
        /// <summary>
        /// Дата-время создания отчета.
        /// </summary>
        public virtual DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Данные отчета.
        /// </summary>
        public virtual byte[] ReportData { get; set; }
    }
}
