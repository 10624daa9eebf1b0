        /*
         * Builds the result of closing a work session while offline. Create fills an
         * ExtendedWorkSessionView from the session number, opening and closure times and first
         * document number held by WorkSessionManager. It also attaches a Z report that the
         * injected report factory builds from the same closing request.
         */
        using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report;
        using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
        using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
        using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

        namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories
        {
            public class OfflineWorkSessionResultFactory
            {
                private WorkSessionManager WorkSessionManager { get; }
                private IOfflineReportResultFactory ReportResultFactory { get; }

                public OfflineWorkSessionResultFactory(WorkSessionManager workSessionManager, IOfflineReportResultFactory reportResultFactory)
                {
                    WorkSessionManager = workSessionManager;
                    ReportResultFactory = reportResultFactory;
                }

                public ExtendedWorkSessionView Create(WorkSessionClosingRequest request)
                {
                    // A missing opening time becomes default(DateTime) rather than failing, while
                    // ClosureDateTime is copied as is. The Z report is created during
                    // construction, so any exception from the report factory aborts Create.
                    var result = new ExtendedWorkSessionView
                    {
                        KKMCashDeskCode = request.KKMCashDeskCode,
                        Number = WorkSessionManager.Number,
                        OpeningDateTime = WorkSessionManager.OpeningDateTime.GetValueOrDefault(),
                        ClosureDateTime = WorkSessionManager.ClosureDateTime,
                        FirstDocumentNumber = WorkSessionManager.FirstDocumentNumber,
                        ZReport = ReportResultFactory.CreateZReport(request),
                    };
                    return result;
                }
            }
        }
