/*
 * Abstract payment carrying a sum; XmlInclude registers the cash, card and mobile subclasses, and
 * the sum travels as an invariant-culture string through SumXml.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Payments
{
	[Serializable]
	[XmlInclude(typeof(CashPayment))]
	[XmlInclude(typeof(CardPayment))]
	[XmlInclude(typeof(MobilePayment))]
	public abstract class BasePayment
	{
		[XmlIgnore]
		public Decimal Sum { get; set; }
		[XmlElement("Sum")]
		public String SumXml
		{
			get { return Sum.ToString(CultureInfo.InvariantCulture); }
			set { Sum = value.ParseDecimalExtended(2); }
		}
	}
}
