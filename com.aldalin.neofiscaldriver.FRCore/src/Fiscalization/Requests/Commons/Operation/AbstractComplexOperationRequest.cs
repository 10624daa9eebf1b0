/*
 * Extends the base operation request with the body of a receipt: a domain, commodity items,
 * payments, taxes, an optional modifier, extension options, and the cash taken and change given.
 * Money values are split in two, as in the base. A Decimal property marked XmlIgnore serves code,
 * and a string twin is what XmlSerializer reads and writes. The lists start empty, so a new
 * request can be filled at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.ExtensionOptions;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation
{
    [Serializable]
    public abstract class AbstractComplexOperationRequest: AbstractOperationRequest
    {
        public BaseDomain Domain { get; set; }

        public List<CommodityItem> Items { get; set; }

        public List<BasePayment> Payments { get; set; }

        public List<Tax> Taxes { get; set; }

        [XmlIgnore]
        public Decimal TakenAmount { get; set; }

        /// <summary>
        /// Writes with the invariant culture, so 12.50m becomes "12.50" on any machine locale.
        /// Reading goes through ParseDecimalExtended with the two-place money setting, the same as
        /// ChangeAmountXml below.
        /// </summary>
        [XmlElement(OperationStrings.TakenAmount)]
        public String TakenAmountXml
        {
            get { return TakenAmount.ToString(CultureInfo.InvariantCulture); }
            set { TakenAmount = value.ParseDecimalExtended(OperationFormats.MONEY_DECIMALS); }
        }

        [XmlIgnore]
        public Decimal ChangeAmount { get; set; }

        [XmlElement(OperationStrings.ChangeAmount)]
        public String ChangeAmountXml
        {
            get { return ChangeAmount.ToString(CultureInfo.InvariantCulture); }
            set { ChangeAmount = value.ParseDecimalExtended(OperationFormats.MONEY_DECIMALS); }
        }

        public BaseModifierItem Modifier { get; set; }
        public ExtensionOption ExtensionOptions { get; set; }

        /// <summary>
        /// Only the three lists are created here. Domain, Modifier and ExtensionOptions stay null
        /// until a caller sets them.
        /// </summary>
        protected AbstractComplexOperationRequest()
        {
            Items = new List<CommodityItem>();
            Payments = new List<BasePayment>();
            Taxes = new List<Tax>();
        }
    }
}
