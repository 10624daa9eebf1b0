/*
 * Log record of an action on one fiscal report, with inherited file name, time and user.
 */
namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public class FiscalReportLog : ReportLog
    {
        /// <summary>
        /// Фискальный отчет.
        /// </summary>
        public virtual FiscalReport FiscalReport { get; set; }
    }
}
