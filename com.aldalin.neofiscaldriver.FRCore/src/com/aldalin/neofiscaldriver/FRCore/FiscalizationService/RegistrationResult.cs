using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(AbstractBill))]
    [XmlIncludeAttribute(typeof(AbstractExtendedBill))]
    [XmlIncludeAttribute(typeof(ExtendedBill))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public abstract class RegistrationResult : AbstractViewObject
    {
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ExtendedBill : AbstractExtendedBill
    {
        private decimal amountField;

        private string clientSystemGUIDField;

        private string contextCashierField;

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
        public string ClientSystemGUID
        {
            get { return clientSystemGUIDField; }
            set
            {
                 clientSystemGUIDField = value;
                 RaisePropertyChanged("ClientSystemGUID");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public string ContextCashier
        {
            get { return contextCashierField; }
            set
            {
                 contextCashierField = value;
                 RaisePropertyChanged("ContextCashier");
            }
        }
    }
}
