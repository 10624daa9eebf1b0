/*
 * Starts an initialization with an initialization token and an optional revision, alongside the
 * cashier and signing time. Like ConfirmInitializationRequest, it has no cash-desk code.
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
    [XmlRoot(OperationStrings.PerformInitializationRequest)]
    [OperationRequest("RED_FOX")]
    public class PerformInitializationRequest : IHasKKMItializationToken, IOperationRequest
    {
        [XmlElement(OperationStrings.InitializationToken)]
        public string InitializationToken { get; set; }

        /// <summary>
        /// Nullable, so a request without a revision can be told apart from revision zero.
        /// </summary>
        [XmlElement(OperationStrings.Revision)]
        public int? Revision { get; set; }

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
