/*
 * Parking domain holding start and end times; each DateTime is hidden from XML and carried as a
 * string, written by ToFullDateTimeString and read back with an explicit pattern.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains
{
	[Serializable]
	public class DomainParking : BaseDomain
	{
		[XmlIgnore]
		public DateTime StartDateTime { get; set; }

		[XmlElement("StartDateTime")]
		public String StartDateTimeXml
		{
			get { return StartDateTime.ToFullDateTimeString(); }
			// Reading expects day.month.year, the time with milliseconds after a comma, then the
			// literal GMT and the offset, so incoming text must follow that layout.
			set { StartDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}

		[XmlIgnore]
		public DateTime EndDateTime { get; set; }
		[XmlElement("EndDateTime")]
		public String EndDateTimeXml
		{
			get { return EndDateTime.ToFullDateTimeString(); }
			set { EndDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}
	}
}
