/*
 * Prints the taxes report from Z/X report data. After the header it lists each tax group from the
 * device's tax groups table, ordered by kind, with its percent. It then prints one block per tax
 * record in the data, showing turnover, turnover without tax, and tax amount. The records are
 * ordered by operation type number, then tax type, then percent descending. SetData must supply
 * the data before printing.
 */
using System;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.Others;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX
{
    public sealed class TaxesReportPrinter : AbstractEmbeddableZXReportDataBasedPrinter
    {
        protected override string ReportTitle
        {
            get { return "ОТЧЕТ ПО НАЛОГАМ"; }
        }

        #region Constructors

        public TaxesReportPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #endregion

        public TaxesReportPrinter SetData(OFDZXReportData reportData)
        {
            ReportData = reportData;

            return this;
        }

        protected override void ProcessCommonDocumentBody()
        {
            #region Duty

            PRINT_HEADER(x => { });

            #endregion

            // Taxes groups
            foreach (var taxGroup in TablesManager.TaxGroupsTable.OrderBy(x => x.Kind))
            {
                // The percent is printed with two decimals and a percent sign, e.g. 12 becomes
                // "12.00%".
                PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("НАЛОГ") + " " + taxGroup.ShortName)
                                        .RIGHT(FORMAT("{0:0.00}%", taxGroup.Percent)));
            }

            // Operations taxes
            var operationsTaxes = ReportData.Taxes
                                            .OrderBy(x => OPERATION_TYPE(x.OperationType).Number)
                                            .ThenBy(x => TAX_TYPE(x.Type))
                                            .ThenByDescending(x => x.Percent);

            // Each record block opens with a dash separator, which also sets the first block apart
            // from the tax group list.
            foreach (TaxView tax in operationsTaxes)
            {
                PRINT_SEPARATOR_BLOCK('-', 19);

                // OPERATION_TYPE and TAX_TYPE map the record's fields to the values whose
                // descriptions label the line; the right side reads e.g. "12.00% <tax type>".
                PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE(PLURAL_DESCRIPTION_OF(OPERATION_TYPE(tax.OperationType))))
                                        .RIGHT(FORMAT("{0:0.00}% {1}",
                                                      tax.Percent,
                                                      LOCALIZE(DESCRIPTION_OF(TAX_TYPE(tax.Type))))));

                PRINT_VALUE_BLOCK("Итоговая сумма", tax.Turnover);
                PRINT_VALUE_BLOCK("Без учета налога", tax.TurnoverWithoutTax);
                PRINT_VALUE_BLOCK("Налог", tax.Amount);
            }
        }
    }
}
