/*
 * Domain data for parking, holding the start and end of the parking period. Each is a
 * DateTimeOffset marked XmlIgnore and paired with a string property that converts through
 * OutboundDTOHelper in both directions. Nothing here checks that the end comes after the start.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using comm = com.aldalin.brasalor.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    public  class DomainParking
        : BaseDomain
    {
        [XmlIgnore]
        public DateTimeOffset StartDateTime { get; set; }

        /// <summary>
        /// Serialized form of StartDateTime under the element "StartDateTime".
        /// </summary>
        [XmlElement("StartDateTime")]
        public string StartDateTimeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.StartDateTime);
            }
            set
            {
                this.StartDateTime = OutboundDTOHelper.ToDateTimeOffset(value);
            }
        }

        [XmlIgnore]
        public DateTimeOffset EndDateTime { get; set; }

        /// <summary>
        /// Serialized form of EndDateTime; the setter parses the string back into the
        /// DateTimeOffset.
        /// </summary>
        [XmlElement("EndDateTime")]
        public string EndDateTimeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.EndDateTime);
            }
            set
            {
                this.EndDateTime = OutboundDTOHelper.ToDateTimeOffset(value);
            }
        }
    }
}
