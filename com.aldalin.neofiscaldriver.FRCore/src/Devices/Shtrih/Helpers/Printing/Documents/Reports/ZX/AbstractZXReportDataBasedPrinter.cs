/*
 * Base for Z and X report printers whose content comes from an OFDZXReportData object held in
 * ReportData. Subclasses supply ReportTitle and set ReportData, and AssertExecutionContext raises
 * an AssertionException while it is still null. PREPARE_HEADER_DESCRIPTION copies the taxpayer,
 * register, address, report date and work session fields from the data into a
 * ReportHeaderDescription. It also builds the title, adding an autonomous marker when the report
 * is not synchronized with the OFD. PRINT_WORKSESSION_INFO adds opening and closing dates to the
 * base session block.
 */
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX
{
    public abstract class AbstractZXReportDataBasedPrinter : AbstractOperationsDataBasedReportPrinter
    {
        protected abstract string ReportTitle { get; }

        /// <summary>
        /// Null until a subclass's SetData assigns it; every header and body method here
        /// dereferences it without its own check.
        /// </summary>
        protected OFDZXReportData ReportData { get; set; }

        protected AbstractZXReportDataBasedPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #region Overrides of AFDContentGetter

        protected override void AssertExecutionContext()
        {
            base.AssertExecutionContext();

            // Runs after the base checks, so a missing ReportData is reported only once the rest
            // of the context has passed.
            ASSERT_DATA_SET();
        }

        #endregion

        private void ASSERT_DATA_SET()
        {
            AssertionHelper.AssertIsNotNull(ReportData).Return<AssertionException>("[ReportData] context is not specified", null);
        }

        protected override AbstractCommonBlockPrinter.HeaderDescription PREPARE_HEADER_DESCRIPTION()
        {
            // The cast assumes CREATE_HEADER_DESCRIPTION yields a ReportHeaderDescription; the
            // fields set below exist only on that type.
            ReportHeaderDescription headerDescription = (ReportHeaderDescription)CREATE_HEADER_DESCRIPTION();

            headerDescription.TaxPayerBIN = ReportData.TaxPayerBIN;
            headerDescription.TaxPayerName = ReportData.TaxPayerName;

            headerDescription.RNM = ReportData.KKMRNM;
            headerDescription.SerialNumber = ReportData.KKMSerialNumber;

            // Next comes the document title, built as "<title> <marker>"; TRIM removes the
            // separating space when a synchronized report adds no marker.
            headerDescription.Address = ReportData.KKMAddress;

            // Note::Special for Z-X reports
            headerDescription.DocumentTitle = (TRIM(FORMAT("{0} {1}",
                                                            LOCALIZE(ReportTitle),
                                                            !ReportData.IsSynchronizedWithOFD // IS AUTONOMOUS
                                                                ? LOCALIZE("(автономный)")
                                                                : EMPTY)));

            headerDescription.DocumentDateTime = ReportData.ReportDateTime;

            headerDescription.WorkSessionNumber = ReportData.WorkSessionNumber;
            headerDescription.WorkSessionOpeningDateTime = ReportData.WorkSessionOpeningDateTime;
            headerDescription.WorkSessionClosureDateTime = ReportData.WorkSessionClosureDateTime;

            return headerDescription;
        }

        protected override void PRINT_WORKSESSION_INFO(ReportHeaderDescription headerDescription)
        {
            base.PRINT_WORKSESSION_INFO(headerDescription);

            // Separates the base session lines from the date pair printed below.
            PRINT_SEPARATOR_BLOCK('*', null);

            // A null formatted opening date prints as EMPTY on the right side rather than failing.
            PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("ДАТА ОТКРЫТИЯ")).RIGHT(FORMAT(headerDescription.WorkSessionOpeningDateTime) ?? EMPTY));
            // When the closure time formats to null, the line states that the session is still
            // open instead of being left blank.
            PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE("ДАТА ЗАКРЫТИЯ")).RIGHT(FORMAT(headerDescription.WorkSessionClosureDateTime) ?? LOCALIZE("СМЕНА ОТКРЫТА")));
        }
    }
}
