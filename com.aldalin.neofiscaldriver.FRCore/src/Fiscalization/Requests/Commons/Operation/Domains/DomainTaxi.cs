/*
 * Taxi domain with car number, current fee and an order flag; the fee and the flag go to XML
 * through string wrapper properties.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains
{
	[Serializable]
	public class DomainTaxi : BaseDomain
	{
		public String CarNumber { get; set; }

		[XmlIgnore]
		public Decimal CurrentFee { get; set; }
		[XmlElement("CurrentFee")]
		public String CurrentFeeXml
		{
			get { return CurrentFee.ToString(CultureInfo.InvariantCulture); }
			set { CurrentFee = value.ParseDecimalExtended(2); }
		}

		[XmlIgnore]
		public Boolean IsOrder { get; set; }
		[XmlElement("IsOrder")]
		public String IsOrderXml
		{
			get { return IsOrder.ToString(); }
			// When the extended parser yields null for the text, IsOrder becomes true, not false.
			set { IsOrder = value.ToBooleanValueExtended() ?? true; }
		}
	}
}
