/*
 * Prints the cash-desk report in four parts: a line pair for each stored operation, then for each
 * operation type its count, amount and payment breakdown, then the cash sum from the fiscal memory
 * register. Every figure except the last comes from one query loaded at the start, so the printed
 * list and the totals agree.
 */
using System;
using System.Linq;
using NHibernate.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Operations;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.Others
{
    public sealed class CashDeskReportPrinter : AbstractOperationsDataBasedReportPrinter
    {
        #region Constructors

        public CashDeskReportPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #endregion

        protected override void ProcessCommonDocumentBody()
        {
            // FetchMany loads each operation's payments in the same query, so the payment grouping
            // below does not go back to the database per operation. ToList runs the query once,
            // and the log, the list and the groups all reuse it.
            var operations = DbContext.Filter<Operation>()
                                      .FetchMany(x => x.Payments)
                                      .ToList();

            using (ExecutionLogger.Start("Печать - ОТЧЕТ КАССЫ", "Операций в отчете: {0}".FillWith(operations.Count)))
            {
                #region Duty

                PRINT_HEADER(x =>
                                 {
                                     x.DocumentTitle = LOCALIZE("ОТЧЕТ КАССЫ");
                                     x.DocumentDateTime = DateTimeOffset.Now;
                                 });

                #endregion

                // Receipts
                PRINT_SEPARATOR_BLOCK('*', null);
                PRINT_TITLE_BLOCK("ЧЕКИ");

                foreach (Operation tradeOperation in operations)
                {
                    // Both numbers are zero-padded to eight digits. Document 42 at session
                    // position 3 prints as "00000042  00000003".
                    PRINT(NORMAL_TEXT, x => x.LEFT(FORMAT(tradeOperation.DateTime))
                                             .RIGHT(FORMAT("{0:00000000}  {1:00000000}",
                                                           tradeOperation.DocumentNumber,
                                                           tradeOperation.NumberInWorkSession)));

                    PRINT_VALUE_BLOCK(DESCRIPTION_OF(OPERATION_TYPE(tradeOperation.Type)), tradeOperation.Amount);
                }

                PRINT_SEPARATOR_BLOCK('*', null);

                // Totals by operation type
                var operationTypeGroups = operations.GroupBy(x => OPERATION_TYPE(x.Type))
                                                    .OrderBy(x => x.Key.Number);

                // Sections are ordered by OperationType.Number, not by the order of the
                // operations. With no operations, no section is printed and the report goes on to
                // the cash sum.
                foreach (var operationTypeGroup in operationTypeGroups)
                {
                    OperationType operationType = operationTypeGroup.Key;

                    PRINT_TITLE_BLOCK(PLURAL_DESCRIPTION_OF(operationType));

                    PRINT_VALUE_BLOCK("КЛИЕНТЫ", operationTypeGroup.Count());
                    PRINT_VALUE_BLOCK("ТОВАРЫ", operationTypeGroup.Sum(x => x.Amount));

                    // Payments by payment type
                    var paymentTypeGroups = operationTypeGroup.SelectMany(x => x.Payments)
                                                              .GroupBy(x => x.Type)
                                                              .OrderBy(x => x.Key);

                    foreach (var paymentTypeGroup in paymentTypeGroups)
                    {
                        // The count is padded to four digits and the sum has two decimals. Three
                        // payments of one type totalling 150.5 print as "0003 <type>" and
                        // "150.50". Operations without payments add no line here.
                        PRINT(NORMAL_TEXT, x => x.LEFT(FORMAT("{0:0000} {1}", paymentTypeGroup.Count(), paymentTypeGroup.Key))
                                                 .RIGHT(FORMAT("{0:0.00}", paymentTypeGroup.Sum(g => g.Sum))));
                    }

                    // This is the same sum of operation amounts as ТОВАРЫ; payment sums do not
                    // enter it.
                    PRINT_VALUE_BLOCK("ИТОГО", operationTypeGroup.Sum(x => x.Amount));
                }

                PRINT_SEPARATOR_BLOCK('*', null);

                // Cash in the cash desk
                MoneyRegister cashSumRegister = DeviceContext.FiscalMemory.Registers.Money(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CASH_SUM));

                // The cash figure is read from the absolute CASH_SUM money register rather than
                // summed from the operations above.
                PRINT_VALUE_BLOCK("НАЛИЧНЫМИ В КАССЕ", cashSumRegister.Value);
            }
        }
    }
}
