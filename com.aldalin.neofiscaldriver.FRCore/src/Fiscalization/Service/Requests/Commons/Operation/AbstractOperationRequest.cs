/*
 * Holds the fields shared by every operation request, such as cash desk code, operation and
 * signing times, amount, printer flag, bill content and width, language and cashier. Typed values
 * are XmlIgnore'd. Matching *Xml string properties carry them through XmlSerializer via
 * OutboundDTOHelper, so a new typed field needs both halves. The OperationRequest attribute
 * carries NFDProtocol.CURRENT_VERSION. OperationRequestSerializer reads that attribute and writes
 * it as the root's protocol-descriptor. OperationRequestHelper.PrepareRequest overwrites
 * SigningDateTime just before serializing and signing.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation
{
    /// <summary>
    /// The version descriptor given here is what ends up in the serialized root attribute
    /// "protocol-descriptor".
    /// </summary>
    [Serializable, OperationRequest(NFDProtocol.CURRENT_VERSION)]
    public  abstract class AbstractOperationRequest
        : IHasKKMCashDeskCode,
          IHasDocumentLanguage,
          IOperationRequest
    {
        [XmlElement("KKMCashDeskCode")]
        public string KKMCashDeskCode { get; set; }

        [XmlIgnore]
        public DateTimeOffset OperationDateTime { get; set; }

        [XmlElement("OperationDateTime")]
        public string OperationDateTimeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.OperationDateTime);
            }
            set
            {
                this.OperationDateTime = OutboundDTOHelper.ToDateTimeOffset(value);
            }
        }

        [XmlIgnore]
        public decimal Amount { get; set; }

        [XmlElement("Amount")]
        public string AmountXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.Amount);
            }
            set
            {
                this.Amount = OutboundDTOHelper.ToDecimal(value);
            }
        }

        [XmlElement("ClientSystemGUID")]
        public string ClientSystemGUID { get; set; }

        [XmlElement("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// Typed flag; only IsPrinterAvailableXml reaches the XML.
        /// </summary>
        [XmlIgnore]
        public bool IsPrinterAvailable { get; set; }

        [XmlElement("IsPrinterAvailable")]
        public string IsPrinterAvailableXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.IsPrinterAvailable);
            }
            set
            {
                // When the conversion yields null, the flag becomes true. XmlSerializer calls this
                // setter only when the element is present, so a missing element leaves the
                // property at its default, false.
                this.IsPrinterAvailable = OutboundDTOHelper.ToNullableBoolean(value) ?? true;
            }
        }

        [XmlElement("BillContent")]
        public string BillContent { get; set; }

        [XmlElement("BillMetaData")]
        public string BillMetaData { get; set; }

        /// <summary>
        /// Typed width; it is serialized as a string through BillContentWidthXml.
        /// </summary>
        [XmlIgnore]
        public int BillContentWidth { get; set; }

        [XmlElement("BillContentWidth")]
        public string BillContentWidthXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.BillContentWidth);
            }
            set
            {
                this.BillContentWidth = OutboundDTOHelper.ToInt32(value);
            }
        }

        [XmlElement("DocumentLanguage")]
        public string DocumentLanguage { get; set; }

        [XmlElement("ContextCashier")]
        public string ContextCashier { get; set; }

        /// <summary>
        /// Stamped with DateTimeOffset.Now by OperationRequestHelper.PrepareRequest, so any value
        /// set earlier is replaced before signing.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset SigningDateTime { get; set; }

        [XmlElement("SigningDateTime")]
        public string SigningDateTimeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.SigningDateTime);
            }
            set
            {
                this.SigningDateTime = OutboundDTOHelper.ToDateTimeOffset(value);
            }
        }
    }
}
