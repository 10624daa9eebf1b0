/*
 * Domain data for fuel sales: a correction number and a card number as plain strings. It also
 * holds a correction sum kept as a decimal and serialized only as the string OutboundDTOHelper
 * produces.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using comm = com.aldalin.brasalor.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    public  class DomainGasOil
        : BaseDomain
    {
        public string CorrectionNumber { get; set; }

        [XmlIgnore]
        public decimal CorrectionSum { get; set; }

        /// <summary>
        /// XmlSerializer reads and writes this string under "CorrectionSum"; the setter parses it
        /// back into the decimal.
        /// </summary>
        [XmlElement("CorrectionSum")]
        public string CorrectionSumXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.CorrectionSum);
            }
            set
            {
                this.CorrectionSum = OutboundDTOHelper.ToDecimal(value);
            }
        }

        public string CardNumber { get; set; }
    }
}
