using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(ExtendedBill))]
    [XmlIncludeAttribute(typeof(KKMInitializationView))]
    [XmlIncludeAttribute(typeof(ConfirmedKKMInitializationView))]
    [XmlIncludeAttribute(typeof(ExtendedWorkSessionView))]
    [XmlIncludeAttribute(typeof(SettingsStateView))]
    [XmlIncludeAttribute(typeof(OFDXReportData))]
    [XmlIncludeAttribute(typeof(OFDZReportData))]
    [XmlIncludeAttribute(typeof(SignatureCheckingResult))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class RequestResult : INotifyPropertyChanged
    {
        private string codeField;

        private string messageField;

        private object resultObjectField;

        [XmlElementAttribute(Order = 0)]
        public string Code
        {
            get { return codeField; }
            set
            {
                 codeField = value;
                 RaisePropertyChanged("Code");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string Message
        {
            get { return messageField; }
            set
            {
                 messageField = value;
                 RaisePropertyChanged("Message");
            }
        }

        [XmlElementAttribute(Order = 2)]
        public object ResultObject
        {
            get { return resultObjectField; }
            set
            {
                 resultObjectField = value;
                 RaisePropertyChanged("ResultObject");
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
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class SignatureCheckingResult
    {
    }
}
