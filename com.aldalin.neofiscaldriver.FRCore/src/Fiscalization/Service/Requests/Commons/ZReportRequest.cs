/*
 * Describes the XML request for a Z report. It identifies the cash desk and the work session
 * number, and adds the language, the cashier and a signing time that travels as a string converted
 * by OutboundDTOHelper.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons {

    [Serializable]
    [XmlRoot(OperationStrings.ZReportRequest)]
    [OperationRequest("RED_FOX")]
    public class ZReportRequest : IHasKKMCashDeskCode, IHasDocumentLanguage, IOperationRequest {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        /// <summary>
        /// A plain int serialized directly, so a missing element leaves it at 0.
        /// </summary>
        [XmlElement(OperationStrings.WorkSessionNumber)]
        public int WorkSessionNumber { get; set; }

        [XmlElement(OperationStrings.DocumentLanguage)]
        public string DocumentLanguage { get; set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public string ContextCashier { get; set; }

        [XmlIgnore]
        public DateTimeOffset SigningDateTime { get; set; }

        [XmlElement(OperationStrings.SigningDateTime)]
        public string SigningDateTimeXml {
            get { return OutboundDTOHelper.ToString(SigningDateTime); }
            set { SigningDateTime = OutboundDTOHelper.ToDateTimeOffset(value); }
        }
    }
}
