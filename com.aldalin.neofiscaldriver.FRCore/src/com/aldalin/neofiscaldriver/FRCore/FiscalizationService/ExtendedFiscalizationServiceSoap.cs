namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.CodeDom.Compiler;
    using com.aldalin.neofiscaldriver.FRCore;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="NeoFiscal", ConfigurationName="FiscalizationService.ExtendedFiscalizationServiceSoap")]
    public interface ExtendedFiscalizationServiceSoap {
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/PerformInitialization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult PerformInitialization(string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/ConfirmInitialization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult ConfirmInitialization(string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/RegisterOperation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult RegisterOperation(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/CloseCurrentWorkSession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult CloseCurrentWorkSession(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/GetXReport", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult GetXReport(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/GetDocumentCopy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult GetDocumentCopy(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/GetZReportCopy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult GetZReportCopy(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/SynchronizeSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult SynchronizeSettings(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/SendContextData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult SendContextData(string clientAreaContext, string signedXmlRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="NeoFiscal/Ping", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OFDZXReportData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(KKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfirmedKKMInitializationView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtendedBill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SettingsStateView))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SignatureCheckingResult))]
        RequestResult Ping();
    }
}
