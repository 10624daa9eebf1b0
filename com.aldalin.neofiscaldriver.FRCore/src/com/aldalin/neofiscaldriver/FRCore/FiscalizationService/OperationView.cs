using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(OFDOperationView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "NeoFiscal")]
    public class OperationView : INotifyPropertyChanged
    {
        private string typeField;

        private long countField;

        private decimal cashField;

        private decimal cardField;

        private decimal amountField;

        [XmlElement(Order = 0)]
        public string Type
        {
            get { return typeField; }
            set
            {
                 typeField = value;
                 RaisePropertyChanged("Type");
            }
        }

        [XmlElement(Order = 1)]
        public long Count
        {
            get { return countField; }
            set
            {
                 countField = value;
                 RaisePropertyChanged("Count");
            }
        }

        [XmlElement(Order = 2)]
        public decimal Cash
        {
            get { return cashField; }
            set
            {
                 cashField = value;
                 RaisePropertyChanged("Cash");
            }
        }

        [XmlElement(Order = 3)]
        public decimal Card
        {
            get { return cardField; }
            set
            {
                 cardField = value;
                 RaisePropertyChanged("Card");
            }
        }

        [XmlElement(Order = 4)]
        public decimal Amount
        {
            get { return amountField; }
            set
            {
                 amountField = value;
                 RaisePropertyChanged("Amount");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
