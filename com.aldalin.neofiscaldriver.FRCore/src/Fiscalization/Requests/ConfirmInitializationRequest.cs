/*
 * Request sent to confirm an initialization, carrying the token, a hardware footprint and the
 * cashier context, and serialized to XML under the ConfirmInitializationRequest root. Its signing
 * time lives in a DateTime the serializer skips, and it crosses the XML boundary only as text
 * through SigningDateTimeXml.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	[Serializable]
	[XmlRoot("ConfirmInitializationRequest")]
	public class ConfirmInitializationRequest : IOperationRequest
	{
		#region xml-serializable

		[XmlElement("InitializationToken")]
		public string InitializationToken { get; set; }

		[XmlElement("HardwareFootprint")]
		public string HardwareFootprint { get; set; }

		[XmlElement("ContextCashier")]
		public string ContextCashier { get; set; }

		[XmlIgnore]
		public DateTime SigningDateTime { get; set; }
		#endregion

		[XmlElement("SigningDateTime")]
		public string SigningDateTimeXml {
			get { return SigningDateTime.ToFullDateTimeString(); }
			set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}
	}
}
