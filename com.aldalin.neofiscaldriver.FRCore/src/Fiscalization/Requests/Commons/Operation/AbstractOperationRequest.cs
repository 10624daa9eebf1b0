/*
 * Defines the fields shared by every operation request: cash-desk code, operation time, amount,
 * client GUID and tag, printer availability, bill content with its metadata and width, document
 * language, cashier and signing time. Each value that is not a string is kept twice. A typed
 * property marked XmlIgnore is used by code. A string property bound to the XML element formats in
 * its getter and parses in its setter through the helper extensions. Only the string twins reach
 * the XML, and setting a twin updates the typed value.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation
{
    [Serializable]
    [OperationRequest("RED_FOX")]
    public abstract class AbstractOperationRequest: IHasKKMCashDeskCode, IHasDocumentLanguage, IOperationRequest
    {
        [XmlElement(OperationStrings.KKMCashDeskCode)]
        public string KKMCashDeskCode { get; set; }

        [XmlIgnore]
        public DateTime OperationDateTime { get; set; }

        [XmlElement(OperationStrings.OperationDateTime)]
        public String OperationDateTimeXml
        {
            get { return OperationDateTime.ToFullDateTimeString(); }
            set { OperationDateTime = value.ParseDateTime(); }
        }

        [XmlIgnore]
        public Decimal Amount { get; set; }

        /// <summary>
        /// The invariant culture keeps "." as the decimal point on any locale, so 1500.5m is
        /// written as "1500.5".
        /// </summary>
        [XmlElement(OperationStrings.Amount)]
        public String AmountXml
        {
            get { return Amount.ToString(CultureInfo.InvariantCulture); }
            set { Amount = value.ParseDecimalExtended(OperationFormats.MONEY_DECIMALS); }
        }

        [XmlElement(OperationStrings.ClientSystemGUID)]
        public String ClientSystemGUID { get; set; }

        [XmlElement(OperationStrings.Tag)]
        public String Tag { get; set; }

        [XmlIgnore]
        public Boolean IsPrinterAvailable { get; set; }

        /// <summary>
        /// Writes "True" or "False". When the element's text yields no boolean, the ?? turns the
        /// null into true, so the printer then counts as available. If the element is missing, the
        /// setter never runs and the property keeps its default of false.
        /// </summary>
        [XmlElement(OperationStrings.IsPrinterAvailable)]
        public String IsPrinterAvailableXml
        {
            get { return IsPrinterAvailable.ToString(); }
            set { IsPrinterAvailable = value.ToBooleanValueExtended() ?? true; }
        }

        [XmlElement(OperationStrings.BillContent)]
        public String BillContent { get; set; }

        [XmlElement(OperationStrings.BillMetaData)]
        public String BillMetaData { get; set; }

        [XmlIgnore]
        public Int32 BillContentWidth { get; set; }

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
