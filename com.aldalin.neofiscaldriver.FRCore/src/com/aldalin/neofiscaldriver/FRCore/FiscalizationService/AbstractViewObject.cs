using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.FiscalizationService
{
    [Serializable]
    [XmlIncludeAttribute(typeof(WorkSessionView))]
    [XmlIncludeAttribute(typeof(KKMInitializationView))]
    [XmlIncludeAttribute(typeof(SettingsView))]
    [XmlIncludeAttribute(typeof(ConfirmedKKMInitializationView))]
    [XmlIncludeAttribute(typeof(SettingsStateView))]
    [XmlIncludeAttribute(typeof(CashierWindowView))]
    [XmlIncludeAttribute(typeof(CashierView))]
    [XmlIncludeAttribute(typeof(ExtendedWorkSessionView))]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlTypeAttribute(Namespace = "NeoFiscal")]
    public abstract class AbstractViewObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
