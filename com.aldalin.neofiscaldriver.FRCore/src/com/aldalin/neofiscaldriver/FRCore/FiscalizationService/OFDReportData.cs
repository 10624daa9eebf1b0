using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(OFDXReportData))]
    [XmlIncludeAttribute(typeof(OFDZReportData))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public abstract class OFDZXReportData : ZXReportData
    {
        private DateTimeOffset reportDateTimeField;

        private DateTimeOffset workSessionOpeningDateTimeField;

        private DateTimeOffset? workSessionClosureDateTimeField;

        [XmlIgnore]
        public DateTimeOffset ReportDateTime
        {
            get { return reportDateTimeField; }
            set
            {
                 reportDateTimeField = value;
                 RaisePropertyChanged("ReportDateTime");
            }
        }

        [XmlElementAttribute("ReportDateTime", Order = 0)]
        public string ReportDateTimeXml
        {
            get { return InboundDTOHelper.ToString(ReportDateTime); }
            set { ReportDateTime = InboundDTOHelper.ToDateTimeOffset(value); }
        }

        [XmlIgnore]
        public DateTimeOffset WorkSessionOpeningDateTime
        {
            get { return workSessionOpeningDateTimeField; }
            set
            {
                 workSessionOpeningDateTimeField = value;
                 RaisePropertyChanged("WorkSessionOpeningDateTime");
            }
        }

        [XmlElementAttribute("WorkSessionOpeningDateTime", Order = 1)]
        public string WorkSessionOpeningDateTimeXml
        {
            get { return InboundDTOHelper.ToString(WorkSessionOpeningDateTime); }
            set { WorkSessionOpeningDateTime = InboundDTOHelper.ToDateTimeOffset(value); }
        }

        [XmlIgnore]
        public DateTimeOffset? WorkSessionClosureDateTime
        {
            get { return workSessionClosureDateTimeField; }
            set
            {
                 workSessionClosureDateTimeField = value;
                 RaisePropertyChanged("WorkSessionClosureDateTime");
            }
        }

        [XmlElementAttribute("WorkSessionClosureDateTime", Order = 2)]
        public string WorkSessionClosureDateTimeXml
        {
            get { return InboundDTOHelper.ToString(WorkSessionClosureDateTime); }
            set { WorkSessionClosureDateTime = InboundDTOHelper.ToNullableDateTimeOffset(value); }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class OFDXReportData : OFDZXReportData
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class OFDZReportData : OFDZXReportData
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class SectionView : AbstractViewObject
    {
        private string nameField;

        private decimal sellAmountField;

        private long sellCountField;

        private decimal buyAmountField;

        private long buyCountField;

        private decimal sellReturnAmountField;

        private long sellReturnCountField;

        private decimal buyReturnAmountField;

        private long buyReturnCountField;

        [XmlElementAttribute(Order = 0)]
        public string Name
        {
            get { return nameField; }
            set
            {
                 nameField = value;
                 RaisePropertyChanged("Name");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public decimal SellAmount
        {
            get { return sellAmountField; }
            set
            {
                 sellAmountField = value;
                 RaisePropertyChanged("SellAmount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public long SellCount
        {
            get { return sellCountField; }
            set
            {
                 sellCountField = value;
                 RaisePropertyChanged("SellCount");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal BuyAmount
        {
            get { return buyAmountField; }
            set
            {
                 buyAmountField = value;
                 RaisePropertyChanged("BuyAmount");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public long BuyCount
        {
            get { return buyCountField; }
            set
            {
                 buyCountField = value;
                 RaisePropertyChanged("BuyCount");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public decimal SellReturnAmount
        {
            get { return sellReturnAmountField; }
            set
            {
                 sellReturnAmountField = value;
                 RaisePropertyChanged("SellReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public long SellReturnCount
        {
            get { return sellReturnCountField; }
            set
            {
                 sellReturnCountField = value;
                 RaisePropertyChanged("SellReturnCount");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public decimal BuyReturnAmount
        {
            get { return buyReturnAmountField; }
            set
            {
                 buyReturnAmountField = value;
                 RaisePropertyChanged("BuyReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 8)]
        public long BuyReturnCount
        {
            get { return buyReturnCountField; }
            set
            {
                 buyReturnCountField = value;
                 RaisePropertyChanged("BuyReturnCount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ModificatorView : AbstractViewObject
    {
        private string typeField;

        private decimal sellAmountField;

        private long sellCountField;

        private decimal buyAmountField;

        private long buyCountField;

        private decimal sellReturnAmountField;

        private long sellReturnCountField;

        private decimal buyReturnAmountField;

        private long buyReturnCountField;

        [XmlElementAttribute(Order = 0)]
        public string Type
        {
            get { return typeField; }
            set
            {
                 typeField = value;
                 RaisePropertyChanged("Type");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public decimal SellAmount
        {
            get { return sellAmountField; }
            set
            {
                 sellAmountField = value;
                 RaisePropertyChanged("SellAmount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public long SellCount
        {
            get { return sellCountField; }
            set
            {
                 sellCountField = value;
                 RaisePropertyChanged("SellCount");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal BuyAmount
        {
            get { return buyAmountField; }
            set
            {
                 buyAmountField = value;
                 RaisePropertyChanged("BuyAmount");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public long BuyCount
        {
            get { return buyCountField; }
            set
            {
                 buyCountField = value;
                 RaisePropertyChanged("BuyCount");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public decimal SellReturnAmount
        {
            get { return sellReturnAmountField; }
            set
            {
                 sellReturnAmountField = value;
                 RaisePropertyChanged("SellReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public long SellReturnCount
        {
            get { return sellReturnCountField; }
            set
            {
                 sellReturnCountField = value;
                 RaisePropertyChanged("SellReturnCount");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public decimal BuyReturnAmount
        {
            get { return buyReturnAmountField; }
            set
            {
                 buyReturnAmountField = value;
                 RaisePropertyChanged("BuyReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 8)]
        public long BuyReturnCount
        {
            get { return buyReturnCountField; }
            set
            {
                 buyReturnCountField = value;
                 RaisePropertyChanged("BuyReturnCount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class TotalResultView : AbstractViewObject
    {
        private decimal sellAmountField;

        private long sellCountField;

        private decimal buyAmountField;

        private long buyCountField;

        private decimal sellReturnAmountField;

        private long sellReturnCountField;

        private decimal buyReturnAmountField;

        private long buyReturnCountField;

        [XmlElementAttribute(Order = 0)]
        public decimal SellAmount
        {
            get { return sellAmountField; }
            set
            {
                 sellAmountField = value;
                 RaisePropertyChanged("SellAmount");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public long SellCount
        {
            get { return sellCountField; }
            set
            {
                 sellCountField = value;
                 RaisePropertyChanged("SellCount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public decimal BuyAmount
        {
            get { return buyAmountField; }
            set
            {
                 buyAmountField = value;
                 RaisePropertyChanged("BuyAmount");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public long BuyCount
        {
            get { return buyCountField; }
            set
            {
                 buyCountField = value;
                 RaisePropertyChanged("BuyCount");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public decimal SellReturnAmount
        {
            get { return sellReturnAmountField; }
            set
            {
                 sellReturnAmountField = value;
                 RaisePropertyChanged("SellReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public long SellReturnCount
        {
            get { return sellReturnCountField; }
            set
            {
                 sellReturnCountField = value;
                 RaisePropertyChanged("SellReturnCount");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public decimal BuyReturnAmount
        {
            get { return buyReturnAmountField; }
            set
            {
                 buyReturnAmountField = value;
                 RaisePropertyChanged("BuyReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public long BuyReturnCount
        {
            get { return buyReturnCountField; }
            set
            {
                 buyReturnCountField = value;
                 RaisePropertyChanged("BuyReturnCount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class AccumulationsView : AbstractViewObject
    {
        private decimal sellAmountField;

        private decimal buyAmountField;

        private decimal sellReturnAmountField;

        private decimal buyReturnAmountField;

        [XmlElementAttribute(Order = 0)]
        public decimal SellAmount
        {
            get { return sellAmountField; }
            set
            {
                 sellAmountField = value;
                 RaisePropertyChanged("SellAmount");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public decimal BuyAmount
        {
            get { return buyAmountField; }
            set
            {
                 buyAmountField = value;
                 RaisePropertyChanged("BuyAmount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public decimal SellReturnAmount
        {
            get { return sellReturnAmountField; }
            set
            {
                 sellReturnAmountField = value;
                 RaisePropertyChanged("SellReturnAmount");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal BuyReturnAmount
        {
            get { return buyReturnAmountField; }
            set
            {
                 buyReturnAmountField = value;
                 RaisePropertyChanged("BuyReturnAmount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class TaxView : AbstractViewObject
    {
        private string typeField;

        private decimal percentField;

        private string operationTypeField;

        private decimal turnoverField;

        private decimal turnoverWithoutTaxField;

        private decimal amountField;

        [XmlElementAttribute(Order = 0)]
        public string Type
        {
            get { return typeField; }
            set
            {
                 typeField = value;
                 RaisePropertyChanged("Type");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public decimal Percent
        {
            get { return percentField; }
            set
            {
                 percentField = value;
                 RaisePropertyChanged("Percent");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public string OperationType
        {
            get { return operationTypeField; }
            set
            {
                 operationTypeField = value;
                 RaisePropertyChanged("OperationType");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal Turnover
        {
            get { return turnoverField; }
            set
            {
                 turnoverField = value;
                 RaisePropertyChanged("Turnover");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public decimal TurnoverWithoutTax
        {
            get { return turnoverWithoutTaxField; }
            set
            {
                 turnoverWithoutTaxField = value;
                 RaisePropertyChanged("TurnoverWithoutTax");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged("Amount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class OFDOperationView : AbstractViewObject
    {
        private string typeField;

        private long totalCountField;

        private long countField;

        private decimal amountField;

        private decimal discountAmountField;

        private decimal markupAmountField;

        private decimal changeAmountField;

        private OFDPaymentView cashField;

        private OFDPaymentView cardField;

        private OFDPaymentView mobileField;

        private OFDPaymentView creditField;

        private OFDPaymentView tareField;

        [XmlElementAttribute(Order = 0)]
        public string Type
        {
            get { return typeField; }
            set
            {
                 typeField = value;
                 RaisePropertyChanged("Type");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public long TotalCount
        {
            get { return totalCountField; }
            set
            {
                 totalCountField = value;
                 RaisePropertyChanged("TotalCount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public long Count
        {
            get { return countField; }
            set
            {
                 countField = value;
                 RaisePropertyChanged("Count");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged("Amount");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public decimal DiscountAmount
        {
            get { return discountAmountField; }
            set
            {
                 discountAmountField = value;
                 RaisePropertyChanged("DiscountAmount");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public decimal MarkupAmount
        {
            get { return markupAmountField; }
            set
            {
                 markupAmountField = value;
                 RaisePropertyChanged("MarkupAmount");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public decimal ChangeAmount
        {
            get { return changeAmountField; }
            set
            {
                 changeAmountField = value;
                 RaisePropertyChanged("ChangeAmount");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public OFDPaymentView Cash
        {
            get { return cashField; }
            set
            {
                 cashField = value;
                 RaisePropertyChanged("Cash");
            }
        }

        [XmlElementAttribute(Order = 8)]
        public OFDPaymentView Card
        {
            get { return cardField; }
            set
            {
                 cardField = value;
                 RaisePropertyChanged("Card");
            }
        }

        [XmlElementAttribute(Order = 9)]
        public OFDPaymentView Mobile
        {
            get { return mobileField; }
            set
            {
                 mobileField = value;
                 RaisePropertyChanged("Mobile");
            }
        }

        [XmlElementAttribute(Order = 10)]
        public OFDPaymentView Credit
        {
            get { return creditField; }
            set
            {
                 creditField = value;
                 RaisePropertyChanged("Credit");
            }
        }

        [XmlElementAttribute(Order = 11)]
        public OFDPaymentView Tare
        {
            get { return tareField; }
            set
            {
                 tareField = value;
                 RaisePropertyChanged("Tare");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class OFDPaymentView : AbstractViewObject
    {
        private decimal amountField;

        private long countField;

        [XmlElementAttribute(Order = 0)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged("Amount");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public long Count
        {
            get { return countField; }
            set
            {
                 countField = value;
                 RaisePropertyChanged("Count");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class MoneyPlacementOperationView : AbstractViewObject
    {
        private string typeField;

        private long totalCountField;

        private long countField;

        private decimal amountField;

        [XmlElementAttribute(Order = 0)]
        public string Type
        {
            get { return typeField; }
            set
            {
                 typeField = value;
                 RaisePropertyChanged("Type");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public long TotalCount
        {
            get { return totalCountField; }
            set
            {
                 totalCountField = value;
                 RaisePropertyChanged("TotalCount");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public long Count
        {
            get { return countField; }
            set
            {
                 countField = value;
                 RaisePropertyChanged("Count");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged("Amount");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class AnnulledOperationsView : AbstractViewObject
    {
        private long totalCountField;

        private long countField;

        [XmlElementAttribute(Order = 0)]
        public long TotalCount
        {
            get { return totalCountField; }
            set
            {
                 totalCountField = value;
                 RaisePropertyChanged("TotalCount");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public long Count
        {
            get { return countField; }
            set
            {
                 countField = value;
                 RaisePropertyChanged("Count");
            }
        }
    }
}
