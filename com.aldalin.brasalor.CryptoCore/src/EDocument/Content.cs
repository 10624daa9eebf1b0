/*
 * XML-serialisable content block whose binary Data is written and read as Base64 text in the Data
 * element. The constructor's empty array makes the getter emit an empty string instead of failing
 * on null.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.brasalor.CryptoCore.EDocument
{
	[XmlRoot("Content")]
	public class Content
	{
	    [XmlElement("Type")]
		public string Type { get; set; }

		[XmlIgnore]
		public byte[] Data { get; set; }

		[XmlElement("Data")]
		public string SerializedData
		{
			get { return Convert.ToBase64String(Data); }
			set { Data = Convert.FromBase64String(value); }
		}

		public Content()
		{
			Data = new byte[0];
		}
	}
}
