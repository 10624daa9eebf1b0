/*
 * Report log record that ties the inherited file name, action, time and user to one consolidated
 * fiscal report.
 */
namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public class ConsolidatedFiscalReportLog : ReportLog
    {
        /// <summary>
        /// Сводный фискальный отчет.
        /// </summary>
        public virtual ConsolidatedFiscalReport ConsolidatedFiscalReport { get; set; }
    }
}
