/*
 * Cash-book report file tied to one taxpayer; the class adds only that reference to ReportFile and
 * holds no logic.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public class SummaryCashBookReport : ReportFile
    {
        /// <summary>
        /// <param name="TaxPayer">Налогоплательщик.</param>
        /// </summary>
        public virtual TaxPayer TaxPayer { get; set; }
    }
}
