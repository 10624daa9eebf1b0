/*
 * Base for each receipt line: a name, a money sum and its own tax list. The XmlInclude attributes
 * register the commodity, markup and discount subclasses, so XmlSerializer can handle them
 * wherever a base type is declared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items
{
    [Serializable]
    [XmlInclude(typeof(CommodityItem))]
    [XmlInclude(typeof(MarkupItem))]
    [XmlInclude(typeof(DiscountItem))]
    public abstract class BaseItem
    {
        public String Name { get; set; }

        [XmlIgnore]
        public Decimal Sum { get; set; }

        [XmlElement(OperationStrings.Sum)]
        public String SumXml
        {
            get { return Sum.ToString(CultureInfo.InvariantCulture); }
            set { Sum = value.ParseDecimalExtended(OperationFormats.MONEY_DECIMALS); }
        }
        
        /// <summary>
        /// No constructor creates this list, so it stays null until it is set.
        /// </summary>
        public List<Tax> Taxes { get; set; }
    }
}
