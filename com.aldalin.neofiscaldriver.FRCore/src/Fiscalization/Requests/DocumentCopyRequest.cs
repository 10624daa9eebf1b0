/*
 * Request for a copy of a document, identified by cash desk code, cashier context and document
 * number, and serialized to XML. SigningDateTime is never written directly: the string
 * SigningDateTimeXml stands in for it, and reading XML sets it by parsing text in a fixed pattern.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	[Serializable]
	[XmlRoot("DocumentCopyRequest")]
	public class DocumentCopyRequest : IOperationRequest
	{
		#region xml-serializable

		[XmlElement("KKMCashDeskCode")]
		public string KKMCashDeskCode { get; set; }

		[XmlElement("ContextCashier")]
		public string ContextCashier { get; set; }

		[XmlElement("DocumentNumber")]
		public string DocumentNumber { get; set; }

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
