using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(ConfirmedKKMInitializationView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class KKMInitializationView : AbstractViewObject
    {
        private string addressField;

        private string shortAddressField;

        private string departmentField;

        private string taxPayerField;

        private string clientAreaContextField;

        private string bINField;

        private string cashDeskCodeField;

        private string rNMField;

        private string serialNumberField;

        private string taxationField;

        private string oFDTypeField;

        private LastStateView lastStateField;

        [XmlElementAttribute(Order = 0)]
        public string Address
        {
            get { return addressField; }
            set
            {
                 addressField = value;
                 RaisePropertyChanged("Address");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string ShortAddress
        {
            get { return shortAddressField; }
            set
            {
                 shortAddressField = value;
                 RaisePropertyChanged("ShortAddress");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public string Department
        {
            get { return departmentField; }
            set
            {
                 departmentField = value;
                 RaisePropertyChanged("Department");
            }
        }

        [XmlElementAttribute(Order = 3)]
        public string TaxPayer
        {
            get { return taxPayerField; }
            set
            {
                 taxPayerField = value;
                 RaisePropertyChanged("TaxPayer");
            }
        }

        [XmlElementAttribute(Order = 4)]
        public string ClientAreaContext
        {
            get { return clientAreaContextField; }
            set
            {
                 clientAreaContextField = value;
                 RaisePropertyChanged("ClientAreaContext");
            }
        }

        [XmlElementAttribute(Order = 5)]
        public string BIN
        {
            get { return bINField; }
            set
            {
                 bINField = value;
                 RaisePropertyChanged("BIN");
            }
        }

        [XmlElementAttribute(Order = 6)]
        public string CashDeskCode
        {
            get { return cashDeskCodeField; }
            set
            {
                 cashDeskCodeField = value;
                 RaisePropertyChanged("CashDeskCode");
            }
        }

        [XmlElementAttribute(Order = 7)]
        public string RNM
        {
            get { return rNMField; }
            set
            {
                 rNMField = value;
                 RaisePropertyChanged("RNM");
            }
        }

        [XmlElementAttribute(Order = 8)]
        public string SerialNumber
        {
            get { return serialNumberField; }
            set
            {
                 serialNumberField = value;
                 RaisePropertyChanged("SerialNumber");
            }
        }

        [XmlElementAttribute(Order = 9)]
        public string Taxation
        {
            get { return taxationField; }
            set
            {
                 taxationField = value;
                 RaisePropertyChanged("Taxation");
            }
        }

        [XmlElementAttribute(Order = 10)]
        public string OFDType
        {
            get { return oFDTypeField; }
            set
            {
                 oFDTypeField = value;
                 RaisePropertyChanged("OFDType");
            }
        }

        [XmlElementAttribute(Order = 11)]
        public LastStateView LastState
        {
            get { return lastStateField; }
            set
            {
                 lastStateField = value;
                 RaisePropertyChanged("LastState");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class ConfirmedKKMInitializationView : KKMInitializationView
    {
    }
}
