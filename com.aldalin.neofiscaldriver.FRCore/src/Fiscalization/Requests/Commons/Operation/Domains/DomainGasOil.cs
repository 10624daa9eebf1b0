/*
 * Gas-oil domain data with a correction number, correction sum and card number; the decimal sum is
 * hidden from XML and carried as a string through CorrectionSumXml.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains
{
	[Serializable]
	public class DomainGasOil : BaseDomain
	{
		public String CorrectionNumber { get; set; }

		[XmlIgnore]
		public Decimal CorrectionSum { get; set; }
		[XmlElement("CorrectionSum")]
		public String CorrectionSumXml
		{
			// Invariant culture keeps a dot as the decimal separator whatever the machine's
			// locale, so 12.5 is written as "12.5".
			get { return CorrectionSum.ToString(CultureInfo.InvariantCulture); }
			set { CorrectionSum = value.ParseDecimalExtended(2); }
		}

		public String CardNumber { get; set; }
	}
}
