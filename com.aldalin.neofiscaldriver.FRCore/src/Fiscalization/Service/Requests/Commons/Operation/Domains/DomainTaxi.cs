/*
 * Domain data for taxi rides: car number, current fee and an order flag. The fee and flag are
 * XmlIgnore'd and serialized through string properties converted by OutboundDTOHelper.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using comm = com.aldalin.brasalor.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    public  class DomainTaxi
        : BaseDomain
    {
        public string CarNumber { get; set; }
        
        [XmlIgnore]
        public decimal CurrentFee { get; set; }
        
        [XmlElement("CurrentFee")]
        public string CurrentFeeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.CurrentFee);
            }
            set
            {
                this.CurrentFee = OutboundDTOHelper.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool IsOrder { get; set; }

        [XmlElement("IsOrder")]
        public string IsOrderXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.IsOrder);
            }
            set
            {
                // A null conversion result becomes true. If the element is absent, XmlSerializer
                // never calls this setter, so IsOrder stays false.
                this.IsOrder = OutboundDTOHelper.ToNullableBoolean(value) ?? true;
            }
        }
    }
}
