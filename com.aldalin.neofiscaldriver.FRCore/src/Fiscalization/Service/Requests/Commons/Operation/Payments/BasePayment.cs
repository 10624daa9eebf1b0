/*
 * Abstract payment with one sum, serialized as a string through OutboundDTOHelper. The XmlInclude
 * list lets a List<BasePayment> hold cash, card and mobile payments, with XmlSerializer recording
 * the concrete type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments
{
    [Serializable]
    [XmlInclude(typeof(CashPayment))]
    [XmlInclude(typeof(CardPayment))]
    [XmlInclude(typeof(MobilePayment))]
    public  abstract class BasePayment
    {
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
    }
}
