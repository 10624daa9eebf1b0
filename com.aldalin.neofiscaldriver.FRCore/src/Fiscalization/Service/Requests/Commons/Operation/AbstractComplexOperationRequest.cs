/*
 * Extends the base operation request with the operation's domain, the commodity item list,
 * payments and taxes, the tendered and change amounts, a receipt-level modifier and customer
 * contact options. Amounts follow the base class pattern: the decimal property is XmlIgnore'd, and
 * a paired string property converted through OutboundDTOHelper is what XmlSerializer reads and
 * writes. Because the domain, modifier and payment types are abstract, XmlSerializer relies on the
 * XmlInclude lists on those base types to handle the concrete subclasses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation
{
    [Serializable]
    public  abstract class AbstractComplexOperationRequest
        : AbstractOperationRequest
    {
        public BaseDomain Domain { get; set; }

        public List<CommodityItem> Items { get; set; }

        public List<BasePayment> Payments { get; set; }

        public List<Tax> Taxes { get; set; }

        /// <summary>
        /// Amount the customer handed over. It is serialized only through TakenAmountXml under the
        /// element name "TakenAmount".
        /// </summary>
        [XmlIgnore]
        public decimal TakenAmount { get; set; }

        [XmlElement("TakenAmount")]
        public string TakenAmountXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.TakenAmount);
            }
            set
            {
                this.TakenAmount = OutboundDTOHelper.ToDecimal(value);
            }
        }

        /// <summary>
        /// Change returned to the customer. It is serialized only through ChangeAmountXml.
        /// </summary>
        [XmlIgnore]
        public decimal ChangeAmount { get; set; }

        [XmlElement("ChangeAmount")]
        public string ChangeAmountXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.ChangeAmount);
            }
            set
            {
                this.ChangeAmount = OutboundDTOHelper.ToDecimal(value);
            }
        }

        /// <summary>
        /// Modifier for the whole operation, separate from each CommodityItem's own Modifier.
        /// </summary>
        public BaseModifierItem Modifier { get; set; }

        public ExtensionOption ExtensionOptions { get; set; }

        /// <summary>
        /// The three lists start empty, so code building a request can call Add without null
        /// checks. Domain, Modifier and ExtensionOptions stay null until they are set.
        /// </summary>
        protected AbstractComplexOperationRequest()
            : base()
        {
            this.Items = new List<CommodityItem>();
            this.Payments = new List<BasePayment>();
            this.Taxes = new List<Tax>();
        }
    }
}
