/*
 * One tax entry: tax type, optional taxation type, percent, sum and whether the tax is included in
 * the total. Each typed value is XmlIgnore'd and travels through a string twin converted by
 * OutboundDTOHelper. Percent is sent as an integer count of thousandths. TaxGroup has no string
 * twin, so it never appears in the XML and is lost on a round trip.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using comm = com.aldalin.brasalor.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes
{
    [Serializable]
    public  class Tax
    {
        [XmlIgnore]
        public TaxType TaxType { get; set; }

        [XmlElement("TaxType")]
        public string TaxTypeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.TaxType);
            }
            set
            {
                this.TaxType = OutboundDTOHelper.ToTaxType(value);
            }
        }

        /// <summary>
        /// Nullable, so a tax can omit its taxation type; the nullable converters carry that
        /// absence through.
        /// </summary>
        [XmlIgnore]
        public TaxationType? TaxationType { get; set; }

        [XmlElement("TaxationType")]
        public string TaxationTypeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.TaxationType);
            }
            set
            {
                this.TaxationType = OutboundDTOHelper.ToNullableTaxationType(value);
            }
        }

        [XmlIgnore]
        public decimal Percent { get; set; }

        [XmlElement("Percent")]
        public string PercentXml
        {
            get
            {
                // Thousandths of a percent, truncated. For example, 12% becomes 12000 and 12.5%
                // becomes 12500, while digits beyond the third decimal are dropped.
                return OutboundDTOHelper.ToString((long)(this.Percent * 1000));
            }
            set
            {
                // Reverses the scaling; for example, "12000" / 1000m gives 12.
                this.Percent = OutboundDTOHelper.ToInt64(value) / 1000m;
            }
        }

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

        [XmlIgnore]
        public bool IsInTotalSum { get; set; }

        [XmlElement("IsInTotalSum")]
        public string IsInTotalSumXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.IsInTotalSum);
            }
            set
            {
                // A null conversion result means the tax counts toward the total. A missing
                // element skips the setter and leaves false.
                this.IsInTotalSum = OutboundDTOHelper.ToNullableBoolean(value) ?? true;
            }
        }

        /// <summary>
        /// Runtime-only tax group data, excluded from serialization.
        /// </summary>
        [XmlIgnore]
        public TaxGroupData TaxGroup { get; set; }
    }
}
