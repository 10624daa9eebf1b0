/*
 * Period report, numbered and carrying period bounds and currency from PeriodReport, narrowed to
 * one taxpayer and one taxation setting; it adds only these two references and no logic.
 */
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public class ConsolidatedFiscalReport : PeriodReport
    {
        /// <summary>
        /// <param name="Taxation">Налогообложение.</param>
        /// </summary>
        public virtual Taxation Taxation { get; set; }

        /// <summary>
        /// <param name="TaxPayer">Налогоплательщик.</param>
        /// </summary>
        public virtual TaxPayer TaxPayer { get; set; }
    }
}
