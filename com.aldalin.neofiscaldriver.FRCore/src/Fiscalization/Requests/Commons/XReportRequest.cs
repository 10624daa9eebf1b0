/*
 * X-report request for a cash desk, carrying the operation time, document language, cashier and
 * signing time. Like the other standalone requests, it declares its fields itself rather than
 * inheriting them. Each DateTime reaches XML through a string twin that formats with
 * ToFullDateTimeString and parses with ParseDateTime.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons
{
    [Serializable]
    [XmlRoot(OperationStrings.XReportRequest)]
    [OperationRequest("RED_FOX")]
    public class XReportRequest: IHasKKMCashDeskCode, IHasDocumentLanguage, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        /// <summary>
        /// Only the string twin below is written to XML. This property holds its parsed value.
        /// </summary>
        [XmlIgnore]
        public DateTime OperationDateTime { get; set; }

        [XmlElement(OperationStrings.OperationDateTime)]
        public String OperationDateTimeXml
        {
            get { return OperationDateTime.ToFullDateTimeString(); }
            set { OperationDateTime = value.ParseDateTime(); }
        }

        [XmlElement(OperationStrings.DocumentLanguage)]
        public String DocumentLanguage { get; set; }

        [XmlElement(OperationStrings.ContextCashier)]
        public String ContextCashier { get; set; }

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
