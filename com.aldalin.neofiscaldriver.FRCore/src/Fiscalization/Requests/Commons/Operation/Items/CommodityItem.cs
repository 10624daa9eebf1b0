/*
 * Describes a sold commodity line: an optional numeric code, section, quantity, unit price, an
 * optional modifier, an excise stamp and product identifiers. Quantity, price and stamp each
 * travel as converted strings.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

using com.aldalin.brasalor.Commons.Serialization.Base64;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using System.Text;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items
{
    [Serializable]
    public class CommodityItem : BaseItem
    {
        [XmlIgnore]
        public Int64? Code { get; set; }

        /// <summary>
        /// A missing code gives a null string, so XmlSerializer leaves the element out.
        /// </summary>
        [XmlElement(OperationStrings.Code)]
        public String CodeXml
        {
            get { return Code.HasValue ? Code.ToString() : null; }
            set { Code = value.SafelyParseLong(); }
        }

        public String SectionCode { get; set; }

        [XmlIgnore]
        public Decimal Quantity { get; set; }

        /// <summary>
        /// Quantity travels as whole thousandths: 1.5 is written as "1500", and "1500" reads back
        /// as 1.5. The cast drops any digit past the third place, so 0.0015 is written as "1".
        /// </summary>
        [XmlElement(OperationStrings.Quantity)]
        public String QuantityXml
        {
            get { return (((Int64)(Quantity * 1000))).ToString(); }
            set { Quantity = value.ParseLong() / 1000m; }
        }

        [XmlIgnore]
        public Decimal Price { get; set; }

        [XmlElement(OperationStrings.Price)]
        public String PriceXml
        {
            get { return Price.ToString(CultureInfo.InvariantCulture); }
            set { Price = value.ParseDecimalExtended(OperationFormats.MONEY_DECIMALS); }
        }

        public BaseModifierItem Modifier { get; set; }

        [XmlIgnore]
        public String ExciseStamp { get; set; }

        /// <summary>
        /// The stamp is held as plain text in code. It is written as Base64 of its UTF-8 bytes and
        /// decoded the same way when read.
        /// </summary>
        [XmlElement(OperationStrings.ExciseStamp)]
        public String ExciseStampXml
        {
            get { return Base64Extensions.EncodeToBase64(ExciseStamp, Encoding.UTF8); }
            set { ExciseStamp = Base64Extensions.DecodeFromBase64(value, Encoding.UTF8); }
        }

        public String PhysicalLabel { get; set; }

        public String ProductId { get; set; }

        public String Barcode { get; set; }

        public String MeasureUnitCode { get; set; }
    }
}
