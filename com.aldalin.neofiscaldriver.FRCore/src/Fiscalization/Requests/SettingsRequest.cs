/*
 * Request for the settings of a cash desk in a cashier's context, serialized to XML. Its signing
 * time is written and read only through the string property, whose setter parses a fixed pattern
 * ending in a GMT offset.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
    [Serializable]
    [XmlRoot("SettingsRequest")]
	public class SettingsRequest : IOperationRequest
	{
		#region xml-serializable

		[XmlElement("KKMCashDeskCode")]
        public string KKMCashDeskCode { get; set; }

        [XmlElement("ContextCashier")]
        public string ContextCashier { get; set; }
		#endregion

		[XmlIgnore]
		public DateTime SigningDateTime { get; set; }

		[XmlElement("SigningDateTime")]
		public string SigningDateTimeXml {
			get { return SigningDateTime.ToFullDateTimeString(); }
			set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}
	}
}
