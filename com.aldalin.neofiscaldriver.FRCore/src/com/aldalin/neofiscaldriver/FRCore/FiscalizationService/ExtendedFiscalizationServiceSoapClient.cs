namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExtendedFiscalizationServiceSoapClient : System.ServiceModel.ClientBase<ExtendedFiscalizationServiceSoap>, ExtendedFiscalizationServiceSoap {
        public ExtendedFiscalizationServiceSoapClient() {
        }

        public ExtendedFiscalizationServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public ExtendedFiscalizationServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ExtendedFiscalizationServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ExtendedFiscalizationServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public RequestResult PerformInitialization(string signedXmlRequest) {
            return base.Channel.PerformInitialization(signedXmlRequest);
        }

        public RequestResult ConfirmInitialization(string signedXmlRequest) {
            return base.Channel.ConfirmInitialization(signedXmlRequest);
        }

        public RequestResult RegisterOperation(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.RegisterOperation(clientAreaContext, signedXmlRequest);
        }

        public RequestResult CloseCurrentWorkSession(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.CloseCurrentWorkSession(clientAreaContext, signedXmlRequest);
        }

        public RequestResult GetXReport(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.GetXReport(clientAreaContext, signedXmlRequest);
        }

        public RequestResult GetDocumentCopy(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.GetDocumentCopy(clientAreaContext, signedXmlRequest);
        }

        public RequestResult GetZReportCopy(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.GetZReportCopy(clientAreaContext, signedXmlRequest);
        }

        public RequestResult SynchronizeSettings(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.SynchronizeSettings(clientAreaContext, signedXmlRequest);
        }

        public RequestResult SendContextData(string clientAreaContext, string signedXmlRequest) {
            return base.Channel.SendContextData(clientAreaContext, signedXmlRequest);
        }

        public RequestResult Ping() {
            return base.Channel.Ping();
        }
    }
}
