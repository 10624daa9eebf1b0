/*
 * Prints the common body of a shift report. It starts with a header and, unless the short-report
 * setting is on, embeds the sections and taxes sub-reports. It then prints the start-of-shift
 * non-resettable totals, per-operation receipt figures with payment breakdowns, money placements
 * and annulled operations, and finally the end-of-shift totals. Every figure comes from
 * ReportData, which must be set before printing. Subclasses supply the main block title, and the
 * embedded sub-reports are built from the same ReportData and print through this printer's driver.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX {
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Helpers;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
    using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
    using System;
    using System.Linq;

    public abstract class AbstractZXReportPrinter : AbstractZXReportDataBasedPrinter {
        /// <summary>
        /// Printed between star separators right after the optional embedded reports, so each
        /// concrete report names its own main part.
        /// </summary>
        protected abstract String MainBlockTitle { get; }

        protected AbstractZXReportPrinter(DeviceContext deviceContext) : base(deviceContext) { }

        /// <summary>
        /// Blocks go to the tape strictly in this order, so moving a call moves that block on the
        /// printed report.
        /// </summary>
        protected override void ProcessCommonDocumentBody() {
            // ===========--------HEADER--------=========== 
            this.PRINT_HEADER((x) => {
            });

            // ===========--------MAIN-SECTIONS--------=========== 
            if (!this.SettingsTable.ShortZXReport) {
                // The ShortZXReport setting drops both the sections and the taxes sub-reports
                // together; the rest of the body is printed either way.
                this.PRINT_EMBEDDED(SECTIONS_REPORT());
            }

            // ===========--------MAIN-TAXES--------=========== 
            if (!this.SettingsTable.ShortZXReport) {
                this.PRINT_EMBEDDED(TAXES_REPORT());
            }

            // ===========--------MAIN-BLOCK-TITLE--------=========== 
            this.PRINT_SEPARATOR_BLOCK('*');
            this.PRINT_TITLE_BLOCK(MainBlockTitle);

            // ===========--------MAIN-PART-2--------=========== 
            this.PRINT_SEPARATOR_BLOCK('*');
            this.PRINT_TITLE_BLOCK("НЕОБНУЛЯЕМЫЕ СУММЫ НА НАЧАЛО СМЕНЫ");
            // One line is printed for every OperationType value in OperationType.Values order,
            // without skipping any value.
            AccumulationsView StartWorkSessionAccumulations = this.ReportData.StartWorkSessionAccumulations;
            foreach (OperationType operationType in OperationType.Values) {
                this.PRINT_VALUE_BLOCK(
                    PLURAL_DESCRIPTION_OF(operationType),
                    AccumulationsViewHelper.GetAmount(StartWorkSessionAccumulations, operationType)
                );
            }
            // Operations are sorted by the Number of their mapped operation type, so the receipt
            // section follows that numbering whatever order ReportData holds them in.
            var orderedOperations = this.ReportData.Operations.OrderBy(x => this.OPERATION_TYPE(x.Type).Number);
            this.PRINT_SEPARATOR_BLOCK('*');
            this.PRINT_TITLE_BLOCK("ИНФОРМАЦИЯ ПО ЧЕКАМ");
            foreach (OFDOperationView operation in orderedOperations) {
                this.PRINT_VALUE_BLOCK(this.PLURAL_DESCRIPTION_OF(this.OPERATION_TYPE(operation.Type)), operation.TotalCount);
                this.PRINT_COUNT_AMOUNT_BLOCK(operation.Count, operation.Amount);
                this.PRINT_PAYMENT_VIEW_BLOCK("Наличными", operation.Cash);
                this.PRINT_PAYMENT_VIEW_BLOCK("Кредитом", operation.Credit);
                this.PRINT_PAYMENT_VIEW_BLOCK("Тарой", operation.Tare);
                this.PRINT_PAYMENT_VIEW_BLOCK("Платежной картой", operation.Card);
                this.PRINT_PAYMENT_VIEW_BLOCK("Мобильными", operation.Mobile);
                // Discount, markup and change lines appear only for positive amounts; zero and
                // negative values print nothing.
                if (operation.DiscountAmount > 0) {
                    this.PRINT_VALUE_BLOCK(this.PLURAL_DESCRIPTION_OF(ModifierType.DISCOUNT), operation.DiscountAmount);
                }
                if (operation.MarkupAmount > 0) {
                    this.PRINT_VALUE_BLOCK(this.PLURAL_DESCRIPTION_OF(ModifierType.MARKUP), operation.MarkupAmount);
                }
                if (operation.ChangeAmount > 0) {
                    this.PRINT_VALUE_BLOCK("СДАЧИ", operation.ChangeAmount);
                }
                // A short dash separator closes each operation block, and the money placement
                // blocks below reuse it.
                this.PRINT_SEPARATOR_BLOCK('-', 19);
            }
            foreach (MoneyPlacementOperationView moneyPlacementOperation in this.ReportData.MoneyPlacementOperations) {
                this.PRINT_VALUE_BLOCK(this.PLURAL_DESCRIPTION_OF(this.MONEY_PLACEMENT_TYPE(moneyPlacementOperation.Type)), moneyPlacementOperation.TotalCount);
                this.PRINT_COUNT_AMOUNT_BLOCK(moneyPlacementOperation.Count, moneyPlacementOperation.Amount);
                this.PRINT_SEPARATOR_BLOCK('-', 19);
            }
            AnnulledOperationsView annulledOperations = this.ReportData.AnnulledOperations;
            this.PRINT_VALUE_BLOCK("АННУЛИРОВАННЫХ", annulledOperations.TotalCount);
            // Unlike the other count/amount blocks, annulled operations pass only a count, with no
            // amount.
            this.PRINT_COUNT_AMOUNT_BLOCK(annulledOperations.Count);

            // ===========--------MAIN-PART-3--------=========== 
            this.PRINT_SEPARATOR_BLOCK('*');
            this.PRINT_TITLE_BLOCK("НЕОБНУЛЯЕМЫЕ СУММЫ НА КОНЕЦ СМЕНЫ");
            this.PRINT_VALUE_BLOCK("НАЛИЧНЫХ В КАССЕ", this.ReportData.CashSum);
            this.PRINT_VALUE_BLOCK("ВЫРУЧКА", this.ReportData.Revenue);
            AccumulationsView EndWorkSessionAccumulations = this.ReportData.EndWorkSessionAccumulations;
            foreach (OperationType operationType in OperationType.Values) {
                this.PRINT_VALUE_BLOCK(
                    this.PLURAL_DESCRIPTION_OF(operationType),
                    AccumulationsViewHelper.GetAmount(EndWorkSessionAccumulations, operationType)
                );
            }
        }

        /// <summary>
        /// Gives the sub-printer this printer's driver and copies this document's language and
        /// format. It turns off the end cut so the tape continues into the next block, disables
        /// error fallback, and marks the output as embedded.
        /// </summary>
        protected void PRINT_EMBEDDED(AbstractEmbeddableZXReportDataBasedPrinter abstractEmbeddedContentProvider) {
            DocumentPrintingHelper.Print(
                DocumentPrintingHelper.SetPrinterDriver(abstractEmbeddedContentProvider, this.PrinterDriver),
                x => {
                    x.ContentLanguage = this.Properties.ContentLanguage;
                    x.DocumentFormat = this.Properties.DocumentFormat;
                    x.FallbackOnError = false;
                    x.PerformDocumentEndCut = false;
                    x.Embedded = true;
                }
            );
        }

        protected TaxesReportPrinter TAXES_REPORT() {
            // Built from the same ReportData, so the embedded taxes block covers the same shift as
            // the surrounding report.
            return new TaxesReportPrinter(this.DeviceContext).SetData(this.ReportData);
        }

        protected SectionsReportPrinter SECTIONS_REPORT() {
            return new SectionsReportPrinter(this.DeviceContext).SetData(this.ReportData);
        }

        /// <summary>
        /// Skips a null source, a negative amount or a zero count, so a zero amount with a positive
        /// count still prints. For example, Count 3 and Amount 150.5 print "0003" plus the
        /// localized description on the left and "150.50" on the right.
        /// </summary>
        protected void PRINT_PAYMENT_VIEW_BLOCK(String paymentTypeDescription, OFDPaymentView source) {
            if (source == null) return;
            if (source.Amount < 0) return;
            if (source.Count == 0) return;

            this.PRINT(
                AbstractDocumentPrintingContext.NORMAL_TEXT,
                x => x
                    .LEFT(this.FORMAT("{0:0000} {1}", source.Count, this.LOCALIZE(paymentTypeDescription)))
                    .RIGHT(this.FORMAT("{0:0.00}", source.Amount))
            );
        }
    }
}
