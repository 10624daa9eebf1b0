/*
 * Describes the XML request that reports a cash desk's settings hash, alongside the cashier and a
 * signing time converted by OutboundDTOHelper.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS
{
    [XmlRoot(OperationStrings.SynchronizeSettingsStateRequest)]
    [OperationRequest("RED_FOX")]
    [Serializable]
    public class SynchronizeSettingsStateRequest : IHasKKMCashDeskCode, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        /// <summary>
        /// The property is named Hash but is serialized under the SettingsHash element.
        /// </summary>
        [XmlElement(OperationStrings.SettingsHash)]
        public string Hash { get; set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public string ContextCashier { get; set; }

        [XmlIgnore]
        public DateTimeOffset SigningDateTime { get; set; }

        /// <summary>
        /// The getter formats SigningDateTime for output, and the setter parses the incoming text
        /// back into it.
        /// </summary>
        [XmlElement(OperationStrings.SigningDateTime)]
        public string SigningDateTimeXml
        {
            get { return OutboundDTOHelper.ToString(SigningDateTime); }
            set { SigningDateTime = OutboundDTOHelper.ToDateTimeOffset(value); }
        }
    }
}
