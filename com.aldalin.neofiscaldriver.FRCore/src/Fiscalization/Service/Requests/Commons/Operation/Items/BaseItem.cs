/*
 * Abstract base for receipt lines: a name, a sum serialized as a string through OutboundDTOHelper,
 * and a per-line tax list. The XmlInclude list lets XmlSerializer handle commodity, markup and
 * discount items through BaseItem-typed references. Unlike the request's lists, Taxes is not
 * created here and stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items
{
    [Serializable]
    [XmlInclude(typeof(CommodityItem))]
    [XmlInclude(typeof(MarkupItem))]
    [XmlInclude(typeof(DiscountItem))]
    public  abstract class BaseItem
    {
        public string Name { get; set; }

        [XmlIgnore]
        public decimal Sum { get; set; }

        [XmlElement("Sum")]
        public string SumXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.Sum);
            }
            set
            {
                this.Sum = OutboundDTOHelper.ToDecimal(value);
            }
        }

        public List<Tax> Taxes { get; set; }
    }
}
