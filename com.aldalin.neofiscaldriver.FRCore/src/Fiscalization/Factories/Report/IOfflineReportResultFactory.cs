/*
 * Builds service report data: Z-report data from a work session closing request and X-report data
 * from an X report request.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
    public interface IOfflineReportResultFactory
    {
        FiscalizationService.OFDZReportData CreateZReport(WorkSessionClosingRequest request);
        FiscalizationService.OFDXReportData CreateXReport(XReportRequest request);
    }
}
