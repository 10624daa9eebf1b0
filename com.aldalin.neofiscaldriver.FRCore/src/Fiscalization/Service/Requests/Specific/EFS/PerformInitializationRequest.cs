/*
 * Describes the XML request that starts initialization. It carries an initialization token, an
 * optional revision, the cashier and a signing time converted through OutboundDTOHelper.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS {

    [Serializable]
    [XmlRoot(OperationStrings.PerformInitializationRequest)]
    [OperationRequest("RED_FOX")]
    public class PerformInitializationRequest : IHasKKMItializationToken, IOperationRequest {
        [XmlElement(OperationStrings.InitializationToken)]
        public string InitializationToken { get; set; }

        /// <summary>
        /// Nullable, so a request can leave the revision unset, which stays distinct from a real
        /// revision of 0.
        /// </summary>
        [XmlElement(OperationStrings.Revision)]
        public int? Revision { get; set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public string ContextCashier { get; set; }

        [XmlIgnore]
        public DateTimeOffset SigningDateTime { get; set; }

        /// <summary>
        /// The serializer reads and writes the signing time only through this string property.
        /// </summary>
        [XmlElement(OperationStrings.SigningDateTime)]
        public string SigningDateTimeXml {
            get { return OutboundDTOHelper.ToString(SigningDateTime); }
            set { SigningDateTime = OutboundDTOHelper.ToDateTimeOffset(value); }
        }
    }
}
