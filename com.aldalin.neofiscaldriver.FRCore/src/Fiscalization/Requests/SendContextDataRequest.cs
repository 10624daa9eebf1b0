/*
 * Request that sends context data for a cash desk and cashier, serialized to XML.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.ContextData;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	[Serializable]
	[XmlRoot("SendContextDataRequest")]
	public class SendContextDataRequest : IOperationRequest
	{
		#region xml-serializable

		[XmlElement("KKMCashDeskCode")]
		public string KKMCashDeskCode { get; set; }

		[XmlElement("ContextCashier")]
		public string ContextCashier { get; set; }

		/// <summary>
		/// This property has no XmlElement attribute, so its element takes the property name, and
		/// the concrete subclass assigned decides the content.
		/// </summary>
		public AbstractContextData ContextData { get; set; }

		[XmlIgnore]
		public DateTime SigningDateTime { get; set; }
		#endregion

		/// <summary>
		/// Kept out of the XML; it travels only with the in-memory object.
		/// </summary>
		[XmlIgnore]
		public X509Certificate2 CashierCertificate { get; set; } 

		[XmlElement("SigningDateTime")]
		public string SigningDateTimeXml {
			get { return SigningDateTime.ToFullDateTimeString(); }
			set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}
	}
}
