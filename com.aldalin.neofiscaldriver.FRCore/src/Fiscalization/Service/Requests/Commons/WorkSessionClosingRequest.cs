/*
 * Describes the XML request that closes a work session for a cash desk. It carries the closing
 * time, whether cash is withdrawn, the bill content width, the language, the cashier and the
 * signing time. Typed properties are marked XmlIgnore, and each has a string twin that the
 * serializer reads and writes through OutboundDTOHelper.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons {

    [Serializable]
    [XmlRoot(OperationStrings.WorkSessionClosingRequest)]
    [OperationRequest("RED_FOX")]
    public class WorkSessionClosingRequest : IHasKKMCashDeskCode, IHasDocumentLanguage, IOperationRequest {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        [XmlIgnore]
        public DateTimeOffset ClosingDateTime { get; set; }

        /// <summary>
        /// The serializer writes this getter's string and passes the read text to the setter, which
        /// is the only route from XML into ClosingDateTime.
        /// </summary>
        [XmlElement(OperationStrings.ClosingDateTime)]
        public string ClosingDateTimeXml {
            get { return OutboundDTOHelper.ToString(ClosingDateTime); }
            set { ClosingDateTime = OutboundDTOHelper.ToDateTimeOffset(value); }
        }

        [XmlIgnore]
        public bool WithdrawCash { get; set; }

        [XmlElement(OperationStrings.WithdrawCash)]
        public string WithdrawCashXml {
            get { return OutboundDTOHelper.ToString(WithdrawCash); }
            // When the helper returns null, WithdrawCash falls back to false rather than keeping
            // its previous value.
            set { WithdrawCash = OutboundDTOHelper.ToNullableBoolean(value) ?? default(bool); }
        }

        [XmlIgnore]
        public int BillContentWidth { get; set; }

        [XmlElement(OperationStrings.BillContentWidth)]
        public string BillContentWidthXml {
            get { return OutboundDTOHelper.ToString(BillContentWidth); }
            // There is no fallback here, so whatever ToInt32 does with an absent or malformed
            // value decides BillContentWidth.
            set { BillContentWidth = OutboundDTOHelper.ToInt32(value); }
        }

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
