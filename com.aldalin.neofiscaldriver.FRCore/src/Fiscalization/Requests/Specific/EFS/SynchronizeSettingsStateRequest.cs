/*
 * Sends a settings hash for a cash desk, with the cashier and signing time. Like the other
 * standalone requests, it declares its own fields.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Specific.EFS
{
    [Serializable]
    [XmlRoot(OperationStrings.SynchronizeSettingsStateRequest)]
    [OperationRequest("RED_FOX")]
    public class SynchronizeSettingsStateRequest : IHasKKMCashDeskCode, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        /// <summary>
        /// The property is named Hash, but its element is SettingsHash. The value is a string taken
        /// as given, with no parsing.
        /// </summary>
        [XmlElement(OperationStrings.SettingsHash)]
        public string Hash { get;  set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public String ContextCashier { get; set; }

        /// <summary>
        /// Kept out of the XML. The string twin below formats and parses it.
        /// </summary>
        [XmlIgnore]
        public DateTime SigningDateTime { get; set; }

        [XmlElement(OperationStrings.SigningDateTime)]
        public String SigningDateTimeXml
        {
            get { return SigningDateTime.ToFullDateTimeString(); }
            set { SigningDateTime = value.ParseDateTime(); }
        }
    }
}
