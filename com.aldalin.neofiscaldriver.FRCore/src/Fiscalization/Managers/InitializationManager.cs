/*
 * Registers the cash register with the fiscalization server in two calls that use the same token.
 * PerformInitialization sends the token and the configured default cashier, and returns the
 * registration view the server sends back. ConfirmInitialization sends the token with the hardware
 * footprint and, only if the server accepts, stores the view locally through the KKM, counters and
 * work session managers. The caller carries the view from the first call to the second, since this
 * class keeps no state between them. Both server replies pass through HANDLE, which turns a
 * rejection into FiscalizationException.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Регистрирует ККМ в ОФД по токену: PerformInitialization возвращает регистрационные данные,
    /// ConfirmInitialization передает отпечаток оборудования и сохраняет данные ККМ, смену и счетчики.
    /// </summary>
    public class InitializationManager
    {
        private FiscalizationConfiguration Configuration { get; }

        private KKMManager KKMManager { get; }

        private CountersManager CountersManager { get; }

        private WorkSessionManager WorkSessionManager { get; }

        private IHardwareFootprintSource HardwareFootprintSource { get; }

        public InitializationManager(FiscalizationConfiguration configuration, KKMManager kkmManager, CountersManager countersManager,
            WorkSessionManager workSessionManager, IHardwareFootprintSource hardwareFootprintSource)
        {
            Configuration = configuration;
            KKMManager = kkmManager;
            CountersManager = countersManager;
            WorkSessionManager = workSessionManager;
            HardwareFootprintSource = hardwareFootprintSource;
        }

        public bool IsInitialized => KKMManager.IsInitialized;

        public bool IsNotInitialized => !IsInitialized;

        public KKMInitializationView PerformInitialization(string token)
        {
            var request = new PerformInitializationRequest
            {
                InitializationToken = token,
                ContextCashier = Configuration.ContextCashierConfiguration?.DefaultContextCashier
            };

            // A new processor is opened for each call and disposed by the using block, even when
            // HANDLE throws.
            using (var processor = new OnlineFiscalizationProcessor(Configuration, KKMManager))
            {
                return HANDLE(processor.PerformInitialization(OperationRequestHelper.PrepareRequest(request)));
            }
        }

        public void ConfirmInitialization(string token, KKMInitializationView initializationView)
        {
            // The footprint is read once, so the value sent to the server is exactly the one saved
            // with the KKM data below.
            string hardwareFootprint = HardwareFootprintSource.Get(true);

            var request = new ConfirmInitializationRequest
            {
                InitializationToken = token,
                HardwareFootprint = hardwareFootprint,
                ContextCashier = Configuration.ContextCashierConfiguration?.DefaultContextCashier
            };

            using (var processor = new OnlineFiscalizationProcessor(Configuration, KKMManager))
            {
                HANDLE(processor.ConfirmInitialization(OperationRequestHelper.PrepareRequest(request)));
            }

            // Runs only after HANDLE has returned, so a rejected confirmation leaves local data
            // untouched; the view passed in is saved as given, and the confirmation's own result
            // is not used.
            DbContext.ExecuteAsSingle(() =>
            {
                KKMManager.Initialize(initializationView, hardwareFootprint);
                CountersManager.Initialize(initializationView);
                WorkSessionManager.Initialize(initializationView);
            });
        }

        private static T HANDLE<T>(FiscalizationResult<T> response) where T : class
        {
            // Success needs both the code "000" and a result; for example, code "000" with no
            // result still throws, as does any other code.
            if (response.Code != "000" || response.HasNoResult)
            {
                throw new FiscalizationException("Сервер фискализации отклонил инициализацию. Сообщение: {0}. Код: {1}"
                    .FillWith(response.Message.IfEmpty("[NULL]"), response.Code.IfEmpty("[NULL]")));
            }

            return response.Result;
        }
    }
}
