/*
 * Commodity line of a receipt, adding an optional code, section, quantity, price, per-line
 * modifier, excise stamp and product identifiers to BaseItem. Quantity travels as an integer count
 * of thousandths. Code is nullable and converts through the Int64 helpers. The excise stamp
 * travels as UTF-8 Base64 text. All other strings are serialized as they are.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using comm = com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Serialization.Base64;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items
{
    [Serializable]
    public  class CommodityItem
        : BaseItem
    {
        [XmlIgnore]
        public long? Code { get; set; }

        [XmlElement("Code")]
        public string CodeXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.Code);
            }
            set
            {
                this.Code = OutboundDTOHelper.ToNullableInt64(value);
            }
        }

        public string SectionCode { get; set; }

        [XmlIgnore]
        public decimal Quantity { get; set; }

        [XmlElement("Quantity")]
        public string QuantityXml
        {
            get
            {
                // Scales to thousandths and truncates toward zero. For example, 1.5 becomes 1500
                // and 0.0015 becomes 1, so precision beyond three decimals is lost.
                return OutboundDTOHelper.ToString((long)(this.Quantity * 1000));
            }
            set
            {
                // Reverses the scaling with decimal division; for example, "2500" becomes 2500 /
                // 1000m = 2.5.
                this.Quantity = OutboundDTOHelper.ToInt64(value) / 1000m;
            }
        }

        [XmlIgnore]
        public decimal Price { get; set; }

        [XmlElement("Price")]
        public string PriceXml
        {
            get
            {
                return OutboundDTOHelper.ToString(this.Price);
            }
            set
            {
                this.Price = OutboundDTOHelper.ToDecimal(value);
            }
        }

        /// <summary>
        /// Discount or markup applied to this line only.
        /// </summary>
        public BaseModifierItem Modifier { get; set; }

        [XmlIgnore]
        public string ExciseStamp { get; set; }

        [XmlElement("ExciseStamp")]
        public string ExciseStampXml
        {
            get
            {
                // Encodes the stamp's UTF-8 bytes as Base64 so arbitrary characters survive the
                // XML. How a null stamp is handled depends on EncodeToBase64.
                return this.ExciseStamp.EncodeToBase64(Encoding.UTF8);
            }
            set
            {
                this.ExciseStamp = value.DecodeFromBase64(Encoding.UTF8);
            }
        }

        public string PhysicalLabel { get; set; }

        public string ProductId { get; set; }

        public string Barcode { get; set; }

        public string MeasureUnitCode { get; set; }
    }
}
