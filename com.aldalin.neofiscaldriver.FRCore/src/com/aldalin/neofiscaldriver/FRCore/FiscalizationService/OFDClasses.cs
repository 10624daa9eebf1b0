namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedBill))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractExtendedBill))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="NeoFiscal")]
    public abstract partial class AbstractBill : RegistrationResult {
        
        private string taxPayerNameField;
        
        private string kKMCashDeskCodeField;
        
        private string rNNField;
        
        private string bINField;
        
        private string kKMSerialNumberField;
        
        private string rNMField;
        
        private string documentNumberField;
        
        private string oFDDocumentNumberField;
        
        private byte[] qRCodeField;
        
        private string numberInWorkSessionField;
        
        private System.DateTimeOffset operationDateTimeField;
        
        private string operationTypeField;
        
        private string tagField;
        
        private string cashierIdField;
        
        private string cashierWindowCodeField;
        
        private bool isAcceptedField;
        
        private bool isReversedField;
        
        private string billContentField;

        private string documentLanguageField;
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string TaxPayerName {
            get {
                return this.taxPayerNameField;
            }
            set {
                this.taxPayerNameField = value;
                this.RaisePropertyChanged("TaxPayerName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string KKMCashDeskCode {
            get {
                return this.kKMCashDeskCodeField;
            }
            set {
                this.kKMCashDeskCodeField = value;
                this.RaisePropertyChanged("KKMCashDeskCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string RNN {
            get {
                return this.rNNField;
            }
            set {
                this.rNNField = value;
                this.RaisePropertyChanged("RNN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
                this.RaisePropertyChanged("BIN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string KKMSerialNumber {
            get {
                return this.kKMSerialNumberField;
            }
            set {
                this.kKMSerialNumberField = value;
                this.RaisePropertyChanged("KKMSerialNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string RNM {
            get {
                return this.rNMField;
            }
            set {
                this.rNMField = value;
                this.RaisePropertyChanged("RNM");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
                this.RaisePropertyChanged("DocumentNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string OFDDocumentNumber {
            get {
                return this.oFDDocumentNumberField;
            }
            set {
                this.oFDDocumentNumberField = value;
                this.RaisePropertyChanged("OFDDocumentNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=8)]
        public byte[] QRCode {
            get {
                return this.qRCodeField;
            }
            set {
                this.qRCodeField = value;
                this.RaisePropertyChanged("QRCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string NumberInWorkSession {
            get {
                return this.numberInWorkSessionField;
            }
            set {
                this.numberInWorkSessionField = value;
                this.RaisePropertyChanged("NumberInWorkSession");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTimeOffset OperationDateTime {
            get {
                return this.operationDateTimeField;
            }
            set {
                this.operationDateTimeField = value;
                this.RaisePropertyChanged("OperationDateTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OperationDateTime", Order=10)]
        public string OperationDateTimeXml {
            get {
                return com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers.InboundDTOHelper.ToString(this.OperationDateTime);
            }
            set {
                this.OperationDateTime = com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers.InboundDTOHelper.ToDateTimeOffset(value);
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string OperationType {
            get {
                return this.operationTypeField;
            }
            set {
                this.operationTypeField = value;
                this.RaisePropertyChanged("OperationType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
                this.RaisePropertyChanged("Tag");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string CashierId {
            get {
                return this.cashierIdField;
            }
            set {
                this.cashierIdField = value;
                this.RaisePropertyChanged("CashierId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CashierWindowCode {
            get {
                return this.cashierWindowCodeField;
            }
            set {
                this.cashierWindowCodeField = value;
                this.RaisePropertyChanged("CashierWindowCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public bool IsAccepted {
            get {
                return this.isAcceptedField;
            }
            set {
                this.isAcceptedField = value;
                this.RaisePropertyChanged("IsAccepted");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool IsReversed {
            get {
                return this.isReversedField;
            }
            set {
                this.isReversedField = value;
                this.RaisePropertyChanged("IsReversed");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string BillContent {
            get {
                return this.billContentField;
            }
            set {
                this.billContentField = value;
                this.RaisePropertyChanged("BillContent");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 18)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedBill))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="NeoFiscal")]
    public abstract partial class AbstractExtendedBill : AbstractBill {
        
        private WorkSessionView lastWorkSessionField;
        
        private string billMetaDataField;
        
        private bool isSynchronizedWithOFDField;
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public WorkSessionView LastWorkSession {
            get {
                return this.lastWorkSessionField;
            }
            set {
                this.lastWorkSessionField = value;
                this.RaisePropertyChanged("LastWorkSession");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string BillMetaData {
            get {
                return this.billMetaDataField;
            }
            set {
                this.billMetaDataField = value;
                this.RaisePropertyChanged("BillMetaData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsSynchronizedWithOFD {
            get {
                return this.isSynchronizedWithOFDField;
            }
            set {
                this.isSynchronizedWithOFDField = value;
                this.RaisePropertyChanged("IsSynchronizedWithOFD");
            }
        }
    }
}
