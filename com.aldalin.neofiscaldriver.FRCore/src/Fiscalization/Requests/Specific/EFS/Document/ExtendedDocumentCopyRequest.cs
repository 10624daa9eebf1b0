/*
 * Asks for a copy of a document, named by a DocumentNumber string, at a given cash desk, with the
 * cashier and signing time.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Specific.EFS.Document
{
    [Serializable]
    [XmlRoot(OperationStrings.ExtendedDocumentCopyRequest)]
    [OperationRequest("RED_FOX")]
    public class ExtendedDocumentCopyRequest: IHasKKMCashDeskCode, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public String ContextCashier { get; set; }

        /// <summary>
        /// The number stays a string with no parsing, so its text is passed through as given.
        /// </summary>
        [XmlElement(OperationStrings.DocumentNumber)]
        public String DocumentNumber { get; set; }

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
