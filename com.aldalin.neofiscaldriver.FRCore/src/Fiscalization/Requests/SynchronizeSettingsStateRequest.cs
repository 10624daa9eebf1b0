/*
 * Request that reports a settings hash for a cash desk and cashier, serialized to XML with the
 * signing time carried as text.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
    [Serializable]
    [XmlRoot("SynchronizeSettingsStateRequest")]
    public class SynchronizeSettingsStateRequest : IOperationRequest
    {
        #region xml-serializable

        [XmlElement("KKMCashDeskCode")]
        public string KKMCashDeskCode { get; set; }

        [XmlElement("ContextCashier")]
        public string ContextCashier { get; set; }

        /// <summary>
        /// The XML element is SettingsHash, not Hash, so renaming the property leaves the wire name
        /// unchanged.
        /// </summary>
        [XmlElement("SettingsHash")]
        public string Hash { get; set; }
        #endregion

        [XmlIgnore]
        public DateTime SigningDateTime { get; set; }

        [XmlElement("SigningDateTime")]
        public string SigningDateTimeXml {
            get { return SigningDateTime.ToFullDateTimeString(); }
            set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
        }
    }
}
