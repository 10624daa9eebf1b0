using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(ExtendedWorkSessionView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class WorkSessionView : AbstractViewObject
    {
        private string kKMCashDeskCodeField;

        private int numberField;

        private DateTimeOffset openingDateTimeField;

        private DateTimeOffset? closureDateTimeField;

        private int firstDocumentNumberField;

        [XmlElementAttribute(Order = 0)]
        public string KKMCashDeskCode
        {
            get { return kKMCashDeskCodeField; }
            set
            {
                 kKMCashDeskCodeField = value;
                 RaisePropertyChanged("KKMCashDeskCode");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public int Number
        {
            get { return numberField; }
            set
            {
                 numberField = value;
                 RaisePropertyChanged("Number");
            }
        }

        [XmlIgnore]
        public DateTimeOffset OpeningDateTime
        {
            get { return openingDateTimeField; }
            set
            {
                 openingDateTimeField = value;
                 RaisePropertyChanged("OpeningDateTime");
            }
        }

        [XmlElementAttribute("OpeningDateTime", Order = 2)]
        public string OpeningDateTimeXml
        {
            get { return InboundDTOHelper.ToString(OpeningDateTime); }
            set { OpeningDateTime = InboundDTOHelper.ToDateTimeOffset(value); }
        }

        [XmlIgnore]
        public DateTimeOffset? ClosureDateTime
        {
            get { return closureDateTimeField; }
            set
            {
                 closureDateTimeField = value;
                 RaisePropertyChanged("ClosureDateTime");
            }
        }

        [XmlElementAttribute("ClosureDateTime", Order = 3)]
        public string ClosureDateTimeXml
        {
            get { return InboundDTOHelper.ToString(ClosureDateTime); }
            set { ClosureDateTime = InboundDTOHelper.ToNullableDateTimeOffset(value); }
        }

        [XmlElementAttribute(Order = 4)]
        public int FirstDocumentNumber
        {
            get { return firstDocumentNumberField; }
            set
            {
                 firstDocumentNumberField = value;
                 RaisePropertyChanged("FirstDocumentNumber");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ExtendedWorkSessionView : WorkSessionView
    {
        private OFDZReportData zReportField;

        [XmlElementAttribute(Order = 0)]
        public OFDZReportData ZReport
        {
            get { return zReportField; }
            set
            {
                 zReportField = value;
                 RaisePropertyChanged("ZReport");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class LastStateView : AbstractViewObject
    {
        private ExtendedWorkSessionView workSessionField;

        private string documentNumberField;

        private DateTimeOffset operationDateTimeField;

        private AccumulationsView initialAccumulationsField;

        private int xReportNumberField;

        private string sellDocumentNumberField;

        private string buyDocumentNumberField;

        private string sellReturnDocumentNumberField;

        private string buyReturnDocumentNumberField;

        private string serviceIncomeDocumentNumberField;

        private string serviceOutgoingDocumentNumberField;

        [XmlElementAttribute(Order = 0)]
        public ExtendedWorkSessionView WorkSession
        {
            get { return workSessionField; }
            set
            {
                 workSessionField = value;
                 RaisePropertyChanged("WorkSession");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string DocumentNumber
        {
            get { return documentNumberField; }
            set
            {
                 documentNumberField = value;
                 RaisePropertyChanged("DocumentNumber");
            }
        }

        [XmlIgnore]
        public DateTimeOffset OperationDateTime
        {
            get { return operationDateTimeField; }
            set
            {
                 operationDateTimeField = value;
                 RaisePropertyChanged("OperationDateTime");
            }
        }

        [XmlElementAttribute("OperationDateTime", Order = 2)]
        public string OperationDateTimeXml
        {
            get { return InboundDTOHelper.ToString(OperationDateTime); }
            set { OperationDateTime = InboundDTOHelper.ToDateTimeOffset(value); }
        }

        [XmlElementAttribute(Order = 3)]
        public AccumulationsView InitialAccumulations
        {
            get { return initialAccumulationsField; }
            set
            {
                 initialAccumulationsField = value;
                 RaisePropertyChanged("InitialAccumulations");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public int XReportNumber
        {
            get { return xReportNumberField; }
            set
            {
                 xReportNumberField = value;
                 RaisePropertyChanged("XReportNumber");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public string SellDocumentNumber
        {
            get { return sellDocumentNumberField; }
            set
            {
                 sellDocumentNumberField = value;
                 RaisePropertyChanged("SellDocumentNumber");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public string BuyDocumentNumber
        {
            get { return buyDocumentNumberField; }
            set
            {
                 buyDocumentNumberField = value;
                 RaisePropertyChanged("BuyDocumentNumber");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public string SellReturnDocumentNumber
        {
            get { return sellReturnDocumentNumberField; }
            set
            {
                 sellReturnDocumentNumberField = value;
                 RaisePropertyChanged("SellReturnDocumentNumber");
            }
        }

        [XmlElementAttribute(Order = 8)]
        public string BuyReturnDocumentNumber
        {
            get { return buyReturnDocumentNumberField; }
            set
            {
                 buyReturnDocumentNumberField = value;
                 RaisePropertyChanged("BuyReturnDocumentNumber");
            }
        }

        [XmlElementAttribute(Order = 9)]
        public string ServiceIncomeDocumentNumber
        {
            get { return serviceIncomeDocumentNumberField; }
            set
            {
                 serviceIncomeDocumentNumberField = value;
                 RaisePropertyChanged("ServiceIncomeDocumentNumber");
            }
        }

        [XmlElementAttribute(Order = 10)]
        public string ServiceOutgoingDocumentNumber
        {
            get { return serviceOutgoingDocumentNumberField; }
            set
            {
                 serviceOutgoingDocumentNumberField = value;
                 RaisePropertyChanged("ServiceOutgoingDocumentNumber");
            }
        }
    }
}
