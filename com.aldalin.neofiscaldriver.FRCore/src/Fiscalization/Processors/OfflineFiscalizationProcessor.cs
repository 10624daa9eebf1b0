/*
 * Carries out fiscal operations locally, building each result from the shared counters, session
 * manager and registers. Operations and session closures also store the signed request in a sync
 * queue for later sending. Every public method runs through Process, which first refuses to work
 * once the oldest queued request is older than the allowed offline period in hours, then wraps the
 * result with code 000. Any other failure, including an unsupported OFD type, is turned into
 * OfflineFiscalizationException, so callers deal with one exception type. The report factory is
 * chosen anew on each call from the OFD type code held by KKMManager.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors
{
    /// <summary>
    /// Проводит операции без ОФД: результат строится локально (по счетчикам и регистрам),
    /// подписанный запрос ставится в очередь на отправку. Любая ошибка, как и истечение
    /// допустимого периода работы без ОФД (в часах, для самого старого не отправленного запроса), - OfflineFiscalizationException.
    /// </summary>
    public class OfflineFiscalizationProcessor
    {
        private DeviceContext DeviceContext { get; }

        private CountersManager CountersManager { get; }

        private KKMManager KKMManager { get; }

        private WorkSessionManager WorkSessionManager { get; }

        private RegistersDriverPart RegistersDriverPart { get; }

        public OfflineFiscalizationProcessor(DeviceContext deviceContext, CountersManager countersManager, KKMManager kkmManager,
            WorkSessionManager workSessionManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            CountersManager = countersManager;
            KKMManager = kkmManager;
            WorkSessionManager = workSessionManager;
            RegistersDriverPart = registersDriverPart;
        }

        public FiscalizationResult<ExtendedBill> RegisterOperation(AbstractOperationRequest request, string signedRequest)
        {
            return Process(() =>
            {
                // The result is built before the queue item so the item can record the document
                // number the result was given. If building throws, nothing is queued.
                ExtendedBill result = new OfflineRegisterOperationResultFactory(CountersManager, WorkSessionManager, KKMManager).Create(request);

                DbContext.Save(new RegisterOperationSyncQueueItem
                {
                    SignedXml = signedRequest,
                    CreationDateTime = DateTimeOffset.Now,
                    DocumentNumber = result.DocumentNumber
                });

                return result;
            });
        }

        public FiscalizationResult<OFDXReportData> GetXReport(XReportRequest request, string signedRequest)
        {
            // The X report is built from local data, and unlike the other two methods this one
            // writes no queue item.
            return Process(() => REPORT_RESULT_FACTORY().CreateXReport(request));
        }

        public FiscalizationResult<ExtendedWorkSessionView> CloseCurrentWorkSession(WorkSessionClosingRequest request, string signedRequest)
        {
            return Process(() =>
            {
                // The session factory receives a fresh report factory for the current OFD type.
                // The queue item written afterwards carries no document number.
                ExtendedWorkSessionView result = new OfflineWorkSessionResultFactory(WorkSessionManager, REPORT_RESULT_FACTORY()).Create(request);

                DbContext.Save(new CloseCurrentWorkSessionSyncQueueItem
                {
                    SignedXml = signedRequest,
                    CreationDateTime = DateTimeOffset.Now
                });

                return result;
            });
        }

        private FiscalizationResult<T> Process<T>(Func<T> resultProvider) where T : class
        {
            try
            {
                // A period of zero or less turns the age check off.
                int allowedOfflinePeriod = KKMManager.AllowedOfflinePeriod;
                // Queue items are taken in order of Id, so the lowest Id is treated as the one
                // waiting longest.
                SyncQueueItem oldestNotSent = DbContext.Filter<SyncQueueItem>().OrderBy(x => x.Id).FirstOrDefault();
                // For example, with 72 allowed hours and the oldest item created 73 hours ago, the
                // check fails before any result is built, so nothing is counted or queued.
                if (allowedOfflinePeriod > 0 && oldestNotSent != null && DateTimeOffset.Now - oldestNotSent.CreationDateTime > TimeSpan.FromHours(allowedOfflinePeriod))
                {
                    throw new OfflineFiscalizationException("Истек допустимый период работы без связи с ОФД (часов: " + allowedOfflinePeriod + ")");
                }

                // resultProvider runs only after the check passes, and its result is wrapped as a
                // successful request result.
                return new FiscalizationResult<T>(new RequestResult { Code = "000", ResultObject = resultProvider() });
            }
            catch (OfflineFiscalizationException)
            {
                // The exception is rethrown unchanged so the expiry message is not wrapped a
                // second time.
                throw;
            }
            catch (Exception e)
            {
                // The whole exception text goes into the message, stack trace included, since the
                // exception is appended via ToString.
                throw new OfflineFiscalizationException("При попытке провести операцию в режиме OFFLINE возникла ошибка: \n" + e);
            }
        }

        private IOfflineReportResultFactory REPORT_RESULT_FACTORY()
        {
            // Each supported OFD type gets its own report factory built from the same four
            // dependencies. Any other code ends in NotSupportedException, which Process then wraps
            // as OfflineFiscalizationException.
            OFDType ofdType = OFDType.GetByCode(KKMManager.OFDType);

            if (ofdType == OFDType.KTC)
                return new KTCOfflineReportResultFactory(DeviceContext, CountersManager, WorkSessionManager, RegistersDriverPart);
            if (ofdType == OFDType.TTC)
                return new TTCOfflineReportResultFactory(DeviceContext, CountersManager, WorkSessionManager, RegistersDriverPart);
            if (ofdType == OFDType.KOFD)
                return new KOFDOfflineReportResultFactory(DeviceContext, CountersManager, WorkSessionManager, RegistersDriverPart);
            if (ofdType == OFDType.WOFD)
                return new WOFDOfflineReportResultFactory(DeviceContext, CountersManager, WorkSessionManager, RegistersDriverPart);
            if (ofdType == OFDType.AOFD)
                return new AOFDOfflineReportResultFactory(DeviceContext, CountersManager, WorkSessionManager, RegistersDriverPart);

            throw new NotSupportedException("Не поддерживаемый тип ОФД: " + KKMManager.OFDType);
        }
    }
}
