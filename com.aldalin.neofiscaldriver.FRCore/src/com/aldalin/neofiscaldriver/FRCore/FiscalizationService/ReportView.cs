using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(ReportData))]
    [XmlIncludeAttribute(typeof(ZReportData))]
    [XmlIncludeAttribute(typeof(XReportData))]
    [XmlIncludeAttribute(typeof(ZXReportData))]
    [XmlIncludeAttribute(typeof(OFDXReportData))]
    [XmlIncludeAttribute(typeof(OFDZReportData))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class AbstractReportData : INotifyPropertyChanged
    {
        private string kKMCashDeskCodeField;

        private string taxPayerNameField;

        private string taxPayerRNNField;

        private string taxPayerBINField;

        private string taxPayerAddressField;

        private string kKMAddressField;

        private string kKMRNMField;

        private string kKMSerialNumberField;

        private DateTime reportCreationDateTimeField;

        private int workSessionNumberField;

        private string currencyCodeField;

        private int reportNumberField;

        [XmlElementAttribute( Order = 0 )]
        public string KKMCashDeskCode
        {
            get { return kKMCashDeskCodeField; }
            set
            {
                 kKMCashDeskCodeField = value;
                 RaisePropertyChanged("KKMCashDeskCode");
            }
        }

        [XmlElementAttribute( Order = 1 )]
        public string TaxPayerName
        {
            get { return taxPayerNameField; }
            set
            {
                 taxPayerNameField = value;
                 RaisePropertyChanged("TaxPayerName");
            }
        }

        [XmlElementAttribute( Order = 2 )]
        public string TaxPayerRNN
        {
            get { return taxPayerRNNField; }
            set
            {
                 taxPayerRNNField = value;
                 RaisePropertyChanged("TaxPayerRNN");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public string TaxPayerBIN
        {
            get { return taxPayerBINField; }
            set
            {
                 taxPayerBINField = value;
                 RaisePropertyChanged("TaxPayerBIN");
            }
        }

        [XmlElementAttribute( Order = 4 )]
        public string TaxPayerAddress
        {
            get { return taxPayerAddressField; }
            set
            {
                 taxPayerAddressField = value;
                 RaisePropertyChanged("TaxPayerAddress");
            }
        }

        [XmlElementAttribute( Order = 5 )]
        public string KKMAddress
        {
            get { return kKMAddressField; }
            set
            {
                 kKMAddressField = value;
                 RaisePropertyChanged("KKMAddress");
            }
        }

        [XmlElementAttribute( Order = 6 )]
        public string KKMRNM
        {
            get { return kKMRNMField; }
            set
            {
                 kKMRNMField = value;
                 RaisePropertyChanged("KKMRNM");
            }
        }

        [XmlElementAttribute( Order = 7 )]
        public string KKMSerialNumber
        {
            get { return kKMSerialNumberField; }
            set
            {
                 kKMSerialNumberField = value;
                 RaisePropertyChanged("KKMSerialNumber");
            }
        }

        [XmlElementAttribute( Order = 8 )]
        public DateTime ReportCreationDateTime
        {
            get { return reportCreationDateTimeField; }
            set
            {
                 reportCreationDateTimeField = value;
                 RaisePropertyChanged("ReportCreationDateTime");
            }
        }

        [XmlElementAttribute( Order = 9 )]
        public int WorkSessionNumber
        {
            get { return workSessionNumberField; }
            set
            {
                 workSessionNumberField = value;
                 RaisePropertyChanged("WorkSessionNumber");
            }
        }

        [XmlElementAttribute( Order = 10 )]
        public string CurrencyCode
        {
            get { return currencyCodeField; }
            set
            {
                 currencyCodeField = value;
                 RaisePropertyChanged("CurrencyCode");
            }
        }
        
        [XmlElementAttribute(Order = 11)]
        public int ReportNumber
        {
            get { return reportNumberField; }
            set
            {
                reportNumberField = value;
                RaisePropertyChanged("ReportNumber");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }

    [Serializable]
    [XmlIncludeAttribute(typeof(ZReportData))]
    [XmlIncludeAttribute(typeof(XReportData))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ReportData : AbstractReportData
    {
        private CashierView[] cashiersField;

        private CashierWindowView[] cashierWindowsField;

        private DateTime reportPeriodStartField;

        private DateTime reportPeriodEndField;

        private decimal balanceStartField;

        private OperationView[] operationViewsField;

        private decimal revenueField;

        private BaseBillView[] serviceIncomesField;

        private decimal serviceIncomesTotalAmountField;

        private BaseBillView[] serviceOutgoingsField;

        private decimal serviceOutgoingsTotalAmountField;

        private decimal balanceEndField;

        private string documentLanguageField;

        [XmlArrayAttribute(Order = 0)]
        public CashierView[] Cashiers
        {
            get { return cashiersField; }
            set
            {
                 cashiersField = value;
                 RaisePropertyChanged( "Cashiers" );
            }
        }

        [XmlArrayAttribute(Order = 1)]
        public CashierWindowView[] CashierWindows
        {
            get { return cashierWindowsField; }
            set
            {
                 cashierWindowsField = value;
                 RaisePropertyChanged( "CashierWindows" );
            }
        }

        [XmlElementAttribute(Order = 2)]
        public DateTime ReportPeriodStart
        {
            get { return reportPeriodStartField; }
            set
            {
                 reportPeriodStartField = value;
                 RaisePropertyChanged( "ReportPeriodStart" );
            }
        }

        [XmlElementAttribute(Order = 3)]
        public DateTime ReportPeriodEnd
        {
            get { return reportPeriodEndField; }
            set
            {
                 reportPeriodEndField = value;
                 RaisePropertyChanged( "ReportPeriodEnd" );
            }
        }

        [XmlElementAttribute(Order = 4)]
        public decimal BalanceStart
        {
            get { return balanceStartField; }
            set
            {
                 balanceStartField = value;
                 RaisePropertyChanged( "BalanceStart" );
            }
        }

        [XmlArrayAttribute(Order = 5)]
        public OperationView[] OperationViews
        {
            get { return operationViewsField; }
            set
            {
                 operationViewsField = value;
                 RaisePropertyChanged( "OperationViews" );
            }
        }

        [XmlElementAttribute(Order = 6)]
        public decimal Revenue
        {
            get { return revenueField; }
            set
            {
                 revenueField = value;
                 RaisePropertyChanged( "Revenue" );
            }
        }

        [XmlArrayAttribute( Order = 7 )]
        public BaseBillView[] ServiceIncomes
        {
            get { return serviceIncomesField; }
            set
            {
                 serviceIncomesField = value;
                 RaisePropertyChanged( "ServiceIncomes" );
            }
        }

        [XmlElementAttribute(Order = 8)]
        public decimal ServiceIncomesTotalAmount
        {
            get { return serviceIncomesTotalAmountField; }
            set
            {
                 serviceIncomesTotalAmountField = value;
                 RaisePropertyChanged( "ServiceIncomesTotalAmount" );
            }
        }

        [XmlArrayAttribute(Order = 9)]
        public BaseBillView[] ServiceOutgoings
        {
            get { return serviceOutgoingsField; }
            set
            {
                 serviceOutgoingsField = value;
                 RaisePropertyChanged( "ServiceOutgoings" );
            }
        }

        [XmlElementAttribute(Order = 10)]
        public decimal ServiceOutgoingsTotalAmount
        {
            get { return serviceOutgoingsTotalAmountField; }
            set
            {
                 serviceOutgoingsTotalAmountField = value;
                 RaisePropertyChanged( "ServiceOutgoingsTotalAmount" );
            }
        }

        [XmlElementAttribute(Order = 11)]
        public decimal BalanceEnd
        {
            get { return balanceEndField; }
            set
            {
                 balanceEndField = value;
                 RaisePropertyChanged( "BalanceEnd" );
            }
        }

        [XmlElementAttribute(Order = 12)]
        public string DocumentLanguage
        {
            get { return documentLanguageField; }
            set
            {
                 documentLanguageField = value;
                 RaisePropertyChanged( "DocumentLanguage" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class CashierView : AbstractViewObject
    {
        private string cashierNameField;

        private string cashierIdField;

        [XmlElementAttribute(Order = 0)]
        public string CashierName
        {
            get { return cashierNameField; }
            set
            {
                 cashierNameField = value;
                 RaisePropertyChanged( "CashierName" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string CashierId
        {
            get { return cashierIdField; }
            set
            {
                 cashierIdField = value;
                 RaisePropertyChanged( "CashierId" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class CashierWindowView : AbstractViewObject
    {
        private string cashierWindowCodeField;

        private string cashierWindowNameField;

        [XmlElementAttribute(Order = 0)]
        public string CashierWindowCode
        {
            get { return cashierWindowCodeField; }
            set
            {
                 cashierWindowCodeField = value;
                 RaisePropertyChanged( "CashierWindowCode" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string CashierWindowName
        {
            get { return cashierWindowNameField; }
            set
            {
                 cashierWindowNameField = value;
                 RaisePropertyChanged( "CashierWindowName" );
            }
        }
    }

    [Serializable]
    [XmlIncludeAttribute(typeof(SimpleBillView))]
    [XmlIncludeAttribute(typeof(ServiceIncomeBillView))]
    [XmlIncludeAttribute(typeof(ServiceOutgoingBillView))]
    [XmlIncludeAttribute(typeof(ReversingBillView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class BaseBillView : INotifyPropertyChanged
    {
        private string documentNumberField;

        private DateTime operationDateTimeField;

        private string billTypeField;

        [XmlElementAttribute(Order = 0)]
        public string DocumentNumber
        {
            get { return documentNumberField; }
            set
            {
                 documentNumberField = value;
                 RaisePropertyChanged( "DocumentNumber" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public DateTime OperationDateTime
        {
            get { return operationDateTimeField; }
            set
            {
                 operationDateTimeField = value;
                 RaisePropertyChanged( "OperationDateTime" );
            }
        }

        [XmlElementAttribute(Order = 2)]
        public string BillType
        {
            get { return billTypeField; }
            set
            {
                 billTypeField = value;
                 RaisePropertyChanged( "BillType" );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }

    [Serializable]
    [XmlIncludeAttribute(typeof(ServiceIncomeBillView))]
    [XmlIncludeAttribute(typeof(ServiceOutgoingBillView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class SimpleBillView : BaseBillView
    {
        private decimal amountField;

        [XmlElementAttribute(Order = 0)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged( "Amount" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ServiceIncomeBillView : SimpleBillView
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ServiceOutgoingBillView : SimpleBillView
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ReversingBillView : BaseBillView
    {
        private BaseBillView reversedBillViewField;

        [XmlElementAttribute(Order = 0)]
        public BaseBillView ReversedBillView
        {
            get { return reversedBillViewField; }
            set
            {
                 reversedBillViewField = value;
                 RaisePropertyChanged( "ReversedBillView" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ZReportData : ReportData
    {
        private decimal totalStartField;

        private decimal totalEndField;

        private decimal totalField;

        [XmlElementAttribute(Order = 0)]
        public decimal TotalStart
        {
            get { return totalStartField; }
            set
            {
                 totalStartField = value;
                 RaisePropertyChanged( "TotalStart" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public decimal TotalEnd
        {
            get { return totalEndField; }
            set
            {
                 totalEndField = value;
                 RaisePropertyChanged( "TotalEnd" );
            }
        }

        [XmlElementAttribute(Order = 2)]
        public decimal Total
        {
            get { return totalField; }
            set
            {
                 totalField = value;
                 RaisePropertyChanged( "Total" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class XReportData : ReportData
    {
        private string cashierIdField;

        private string cashierWindowCodeField;

        [XmlElementAttribute(Order = 0)]
        public string CashierId
        {
            get { return cashierIdField; }
            set
            {
                 cashierIdField = value;
                 RaisePropertyChanged( "CashierId" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string CashierWindowCode
        {
            get { return cashierWindowCodeField; }
            set
            {
                 cashierWindowCodeField = value;
                 RaisePropertyChanged( "CashierWindowCode" );
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ServiceOperationView : INotifyPropertyChanged
    {
        private string documentNumberField;

        private DateTime operationDateTimeField;

        private decimal amountField;

        private string remarkField;

        [XmlElementAttribute(Order = 0)]
        public string DocumentNumber
        {
            get { return documentNumberField; }
            set
            {
                 documentNumberField = value;
                 RaisePropertyChanged( "DocumentNumber" );
            }
        }

        [XmlElementAttribute(Order = 1)]
        public DateTime OperationDateTime
        {
            get { return operationDateTimeField; }
            set
            {
                 operationDateTimeField = value;
                 RaisePropertyChanged( "OperationDateTime" );
            }
        }

        [XmlElementAttribute(Order = 2)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged( "Amount" );
            }
        }

        [XmlElementAttribute(Order = 3)]
        public string Remark
        {
            get { return remarkField; }
            set
            {
                 remarkField = value;
                 RaisePropertyChanged( "Remark" );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }


    [Serializable]
    [XmlIncludeAttribute(typeof(OFDXReportData))]
    [XmlIncludeAttribute(typeof(OFDZReportData))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public abstract class ZXReportData : AbstractReportData
    {
        private SectionView[] sectionsField;
        private SectionView sectionsTotalField;

        private ModificatorView[] modificatorsField;

        private TotalResultView totalResultField;

        private TaxView[] taxesField;

        private AccumulationsView startWorkSessionAccumulationsField;

        private OFDOperationView[] operationsField;

        private MoneyPlacementOperationView[] moneyPlacementOperationsField;

        private AnnulledOperationsView annulledOperationsField;

        private decimal cashSumField;

        private decimal revenueField;

        private AccumulationsView endWorkSessionAccumulationsField;

        private bool isSynchronizedWithOFDField;

        private string documentLanguageField;

        [XmlArrayAttribute( Order = 0 )]
        public SectionView[] Sections
        {
            get { return sectionsField; }
            set
            {
                 sectionsField = value;
                 RaisePropertyChanged( "Sections" );
            }
        }

        [XmlElementAttribute( Order = 1 )]
        public SectionView SectionsTotal
        {
            get { return sectionsTotalField; }
            set
            {
                sectionsTotalField = value;
                RaisePropertyChanged("SectionsTotal");
            }
        }

        [XmlArrayAttribute( Order = 2 )]
        public ModificatorView[] Modificators
        {
            get { return modificatorsField; }
            set
            {
                 modificatorsField = value;
                 RaisePropertyChanged( "Modificators" );
            }
        }

        [XmlElementAttribute( Order = 3 )]
        public TotalResultView TotalResult
        {
            get { return totalResultField; }
            set
            {
                 totalResultField = value;
                 RaisePropertyChanged( "TotalResult" );
            }
        }

        [XmlArrayAttribute( Order = 4 )]
        public TaxView[] Taxes
        {
            get { return taxesField; }
            set
            {
                 taxesField = value;
                 RaisePropertyChanged( "Taxes" );
            }
        }

        [XmlElementAttribute(Order = 5)]
        public AccumulationsView StartWorkSessionAccumulations
        {
            get { return startWorkSessionAccumulationsField; }
            set
            {
                 startWorkSessionAccumulationsField = value;
                 RaisePropertyChanged( "StartWorkSessionAccumulations" );
            }
        }

        [XmlArrayAttribute(Order = 6)]
        public OFDOperationView[] Operations
        {
            get { return operationsField; }
            set
            {
                 operationsField = value;
                 RaisePropertyChanged( "Operations" );
            }
        }

        [XmlArrayAttribute(Order = 7)]
        public MoneyPlacementOperationView[] MoneyPlacementOperations
        {
            get { return moneyPlacementOperationsField; }
            set
            {
                 moneyPlacementOperationsField = value;
                 RaisePropertyChanged( "MoneyPlacementOperations" );
            }
        }

        [XmlElementAttribute( Order = 8 )]
        public AnnulledOperationsView AnnulledOperations
        {
            get { return annulledOperationsField; }
            set
            {
                 annulledOperationsField = value;
                 RaisePropertyChanged( "AnnulledOperations" );
            }
        }

        [XmlElementAttribute( Order = 9 )]
        public decimal CashSum
        {
            get { return this.cashSumField; }
            set
            {
                this.cashSumField = value;
                this.RaisePropertyChanged( "CashSum" );
            }
        }

        [XmlElementAttribute( Order = 10 )]
        public decimal Revenue
        {
            get { return this.revenueField; }
            set
            {
                this.revenueField = value;
                this.RaisePropertyChanged( "Revenue" );
            }
        }

        [XmlElementAttribute(Order = 11)]
        public AccumulationsView EndWorkSessionAccumulations
        {
            get { return endWorkSessionAccumulationsField; }
            set
            {
                 endWorkSessionAccumulationsField = value;
                 RaisePropertyChanged( "EndWorkSessionAccumulations" );
            }
        }

        [XmlElementAttribute(Order = 12)]
        public bool IsSynchronizedWithOFD
        {
            get { return isSynchronizedWithOFDField; }
            set
            {
                isSynchronizedWithOFDField = value;
                RaisePropertyChanged("IsSynchronizedWithOFD");
            }
        }

        [XmlElementAttribute(Order = 13)]
        public string DocumentLanguage
        {
            get
            {
                return this.documentLanguageField;
            }
            set
            {
                this.documentLanguageField = value;
                this.RaisePropertyChanged("DocumentLanguage");
            }
        }
    }
}
