/*
 * One tax entry of an operation: the tax type, an optional taxation system, the rate, the sum, and
 * whether the sum is included in the total. Each serialized value is exposed to XML through a
 * string wrapper property, while TaxGroup is kept out of the XML entirely.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Taxes
{
	[Serializable]
	public class Tax
	{
		[XmlIgnore]
		public TaxType TaxType { get; set; }

		[XmlElement("TaxType")]
		public String TaxTypeXml
		{
			get { return TaxType.ToString(); }
			set { TaxType = value.ParseEnum<TaxType>(); }
		}

		[XmlIgnore]
		public TaxationType? TaxationType { get; set; }

		[XmlElement("TaxationType")]
		public String TaxationTypeXml
		{
			// With no taxation type the wrapper returns null, so XmlSerializer writes no
			// TaxationType element.
			get { return TaxationType.HasValue ? TaxationType.Value.ToString() : null; }
			set { TaxationType = value.ParseNullableEnum<TaxationType>(); }
		}

		[XmlIgnore]
		public Decimal Percent { get; set; }
		[XmlElement("Percent")]
		public String PercentXml
		{
			// Percent is written as truncated thousandths, so 12.5 becomes "12500" and 0.0005
			// becomes "0"; reading divides by 1000 again.
			get { return ((Int64)(Percent * 1000)).ToString(); }
			set { Percent = ((Decimal)value.ParseLong() / 1000); }
		}

		[XmlIgnore]
		public Decimal Sum { get; set; }
		[XmlElement("Sum")]
		public String SumXml
		{
			get { return Sum.ToString(CultureInfo.InvariantCulture); }
			set { Sum = value.ParseDecimalExtended(2); }
		}

		[XmlIgnore]
		public Boolean IsInTotalSum { get; set; }
		[XmlElement("IsInTotalSum")]
		public String IsInTotalSumXml
		{
			get { return IsInTotalSum.ToString(); }
			// An unrecognized value makes IsInTotalSum true.
			set { IsInTotalSum = value.ToBooleanValueExtended() ?? true; }
		}

		[XmlIgnore]
		public TaxGroupData TaxGroup { get; set; }
	}
}
