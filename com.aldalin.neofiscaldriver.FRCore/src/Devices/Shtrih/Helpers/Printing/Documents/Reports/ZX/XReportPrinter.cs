/*
 * Configures the X report: it supplies the report title and the main block title to
 * AbstractZXReportPrinter, and accepts an OFDXReportData through SetData. The layout itself comes
 * from the base class.
 */
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX
{
    /// <summary>
    /// XReport printer.
    /// </summary>
    public sealed class XReportPrinter : AbstractZXReportPrinter
    {
        protected override string ReportTitle
        {
            get { return "X-ОТЧЕТ"; }
        }

        protected override string MainBlockTitle
        {
            get { return "ОТЧЕТ БЕЗ ГАШЕНИЯ"; }
        }

        public XReportPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        /// <summary>
        /// Returns this so the data can be set while the printer is being built.
        /// </summary>
        public XReportPrinter SetData(OFDXReportData reportData)
        {
            ReportData = reportData;

            return this;
        }
    }
}
