/*
 * Checks that the fiscalization service at a given endpoint responds, using a client built only
 * from the endpoint string and the configured proxy settings.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors
{
    public class MonitoringFiscalizationProcessor : AbstractOnlineFiscalizationServiceProcessor
    {
        private readonly FiscalizationService.ExtendedFiscalizationServiceSoapClient currentServiceClient;  
        protected override FiscalizationService.ExtendedFiscalizationServiceSoapClient ServiceClient => currentServiceClient;

        public MonitoringFiscalizationProcessor(
           Configuration.FiscalizationConfiguration configuration,
           Managers.KKMManager kkmManager,
           string endpointAddress) : base(configuration, kkmManager)
        {
            // The endpoint must be an absolute URI, because the Uri constructor throws on a
            // relative string.
            currentServiceClient = ProvideServiceClient(
                new Uri(endpointAddress, UriKind.Absolute),
                configuration.ProxyType,
                configuration.ProxyCustomHttpAddress);
        }

        public FiscalizationResult<FiscalizationService.ExtendedWorkSessionView> Ping()
        {
            // Uses the overload without arguments, so the request carries no offline-mode header
            // and no client area context.
            return Send<FiscalizationService.ExtendedWorkSessionView>(ServiceClient.Ping);
        }
    }
}
