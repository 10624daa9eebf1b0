using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(SettingsStateView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class SettingsView : AbstractViewObject
    {
        private string oFDUrlField;

        private int allowedOfflinePeriodField;

        [XmlElementAttribute(Order = 0)]
        public string OFDUrl
        {
            get { return oFDUrlField; }
            set
            {
                 oFDUrlField = value;
                 RaisePropertyChanged("OFDUrl");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public int AllowedOfflinePeriod
        {
            get { return allowedOfflinePeriodField; }
            set
            {
                 allowedOfflinePeriodField = value;
                 RaisePropertyChanged("AllowedOfflinePeriod");
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public class SettingsStateView : SettingsView
    {
        private string serverHashField;

        [XmlElementAttribute(Order = 0)]
        public string ServerHash
        {
            get { return serverHashField; }
            set
            {
                 serverHashField = value;
                 RaisePropertyChanged("ServerHash");
            }
        }
    }
}
