/*
 * Request to close a work session at a cash desk. It carries the closing time, whether to withdraw
 * cash, the bill width, document language, cashier and signing time. It stands apart from the
 * operation request hierarchy but repeats the same pattern: typed properties marked XmlIgnore,
 * each with a string twin that formats and parses for XmlSerializer.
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
    [XmlRoot(OperationStrings.WorkSessionClosingRequest)]
    [OperationRequest("RED_FOX")]
    public class WorkSessionClosingRequest : IHasKKMCashDeskCode, IHasDocumentLanguage, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        /// <summary>
        /// The closing time is kept separate from SigningDateTime. Both pass through the shared
        /// full date-time string helpers.
        /// </summary>
        [XmlIgnore]
        public DateTime ClosingDateTime { get; set; }

        [XmlElement(OperationStrings.ClosingDateTime)]
        public String ClosingDateTimeXml
        {
            get { return ClosingDateTime.ToFullDateTimeString(); }
            set { ClosingDateTime = value.ParseDateTime(); }
        }

        [XmlIgnore]
        public Boolean WithdrawCash { get; set; }

        /// <summary>
        /// Only a parsed true sets the flag. False, unreadable text or a null result all give
        /// false. This differs from IsPrinterAvailable on operation requests, which falls back to
        /// true.
        /// </summary>
        [XmlElement(OperationStrings.WithdrawCash)]
        public String WithdrawCashXml
        {
            get { return WithdrawCash.ToString(); }
            set { WithdrawCash = value.ToBooleanValueExtended() == true; }
        }

        [XmlIgnore]
        public Int32 BillContentWidth { get; set; }

        /// <summary>
        /// Read with ParseInt and written with the invariant-culture helper.
        /// </summary>
        [XmlElement(OperationStrings.BillContentWidth)]
        public String BillContentWidthXml
        {
            get { return BillContentWidth.ToStringInvariant(); }
            set { BillContentWidth = value.ParseInt(); }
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
