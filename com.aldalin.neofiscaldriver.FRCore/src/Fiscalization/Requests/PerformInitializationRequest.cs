/*
 * Request that performs initialization with a token, the cashier context and an optional revision,
 * serialized to XML like the other operation requests.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	[Serializable]
	[XmlRoot("PerformInitializationRequest")]
	public class PerformInitializationRequest : IOperationRequest
	{
		#region xml-serializable

		[XmlElement("InitializationToken")]
		public string InitializationToken { get; set; }

		[XmlElement("ContextCashier")]
		public string ContextCashier { get; set; }

	    /// <summary>
	    /// Nullable, so a request can leave the revision unset.
	    /// </summary>
	    [XmlElement("Revision")] 
        public int? Revision { get; set; }
		#endregion

		[XmlIgnore]
		public DateTime SigningDateTime { get; set; }

		[XmlElement("SigningDateTime")]
		public string SigningDateTimeXml {
			get { return SigningDateTime.ToFullDateTimeString(); }
			// The text is read as day.month.year, 24-hour time with milliseconds after a comma,
			// then a GMT offset.
			set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}
	}
}
