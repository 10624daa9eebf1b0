/*
 * Forwards signed XML requests to the remote fiscalization service and returns its typed results.
 * The service client is built once in the constructor from the configured service URL and proxy
 * settings, then shared by every call. Each public method pairs one service operation with the
 * result type expected from it and hands both, with the signed XML, to the base class's Send.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors
{
    /// <summary>
    /// Отправляет подписанные запросы сервису фискализации по адресу из конфигурации
    /// </summary>
    public class OnlineFiscalizationProcessor : AbstractOnlineFiscalizationServiceProcessor
    {
        /// <summary>
        /// This overrides the base class's client. It is assigned only in the constructor body,
        /// which runs after the base constructor.
        /// </summary>
        protected override ExtendedFiscalizationServiceSoapClient ServiceClient { get; }

        public OnlineFiscalizationProcessor(FiscalizationConfiguration configuration, KKMManager kkmManager) : base(configuration, kkmManager)
        {
            // The proxy type and custom proxy address are taken from the same configuration object
            // passed to the base constructor.
            ServiceClient = ProvideServiceClient(configuration.FSCServiceUrl, configuration.ProxyType, configuration.ProxyCustomHttpAddress);
        }

        /// <summary>
        /// Initialization and its confirmation use separate result types;
        /// ConfirmedKKMInitializationView is a subclass of KKMInitializationView.
        /// </summary>
        public FiscalizationResult<KKMInitializationView> PerformInitialization(string signedXml)
        {
            return Send<KKMInitializationView>(ServiceClient.PerformInitialization, signedXml);
        }

        public FiscalizationResult<ConfirmedKKMInitializationView> ConfirmInitialization(string signedXml)
        {
            return Send<ConfirmedKKMInitializationView>(ServiceClient.ConfirmInitialization, signedXml);
        }

        public FiscalizationResult<ExtendedBill> RegisterOperation(string signedXml)
        {
            return Send<ExtendedBill>(ServiceClient.RegisterOperation, signedXml);
        }

        public FiscalizationResult<OFDXReportData> GetXReport(string signedXml)
        {
            return Send<OFDXReportData>(ServiceClient.GetXReport, signedXml);
        }

        public FiscalizationResult<ExtendedWorkSessionView> CloseCurrentWorkSession(string signedXml)
        {
            return Send<ExtendedWorkSessionView>(ServiceClient.CloseCurrentWorkSession, signedXml);
        }

        public FiscalizationResult<ExtendedBill> GetDocumentCopy(string signedXml)
        {
            return Send<ExtendedBill>(ServiceClient.GetDocumentCopy, signedXml);
        }

        public FiscalizationResult<OFDZReportData> GetZReportCopy(string signedXml)
        {
            return Send<OFDZReportData>(ServiceClient.GetZReportCopy, signedXml);
        }

        public FiscalizationResult<SettingsStateView> SynchronizeSettings(string signedXml)
        {
            return Send<SettingsStateView>(ServiceClient.SynchronizeSettings, signedXml);
        }

        /// <summary>
        /// No specific result type is expected here, so the result is typed as plain object.
        /// </summary>
        public FiscalizationResult<object> SendContextData(string signedXml)
        {
            return Send<object>(ServiceClient.SendContextData, signedXml);
        }
    }
}
