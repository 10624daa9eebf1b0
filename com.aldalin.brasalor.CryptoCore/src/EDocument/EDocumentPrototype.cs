/*
 * XML shape of an electronic document: name, description, content and signing time, each with a
 * text form used for serialisation. The Name and Description text forms are Base64-encoded, and
 * the signing time uses a fixed day-first pattern with milliseconds and GMT offset. The Set
 * methods return this so calls can be chained.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Serialization.Base64;

namespace com.aldalin.brasalor.CryptoCore.EDocument
{
	[XmlRoot("EDocument")]
	public class EDocumentPrototype
	{
		public EDocumentPrototype()
		{
			Name = "";
			Description = "";
		    Content = new Content();
		}

	    [XmlElement("Name")]
		public string SerializedName { get; set; }

		[XmlIgnore]
		public string Name
		{
			get
			{
				try
				{
					// Reading tries Base64 decoding as UTF-16 and falls back to the stored text,
					// so a plain "Report.pdf" is returned unchanged. A Latin-only name such as "Test"
					// may also read as Base64: the decoded text is taken only if the setter would
					// have stored it so.
					var name = Encoding.Unicode.GetString(Convert.FromBase64String(SerializedName));
					return SerializeName(name) == SerializedName ? name : SerializedName;
				}
                catch
				{
					return SerializedName;
				}
			}

			set
			{
				// A name is encoded only if it contains a letter outside A–Z/a–z, such as
				// Cyrillic. Otherwise it is stored as given, and the empty name set in the
				// constructor stays empty.
				SerializedName = SerializeName(value);
			}
		}

		private static string SerializeName(string value)
		{
			return value.Any(c => char.IsLetter(c) && !Regex.IsMatch(new string(c, 1), "^[a-zA-Z]+$"))
				? Convert.ToBase64String(Encoding.Unicode.GetBytes(value))
				: value;
		}

		[XmlElement("Description")]
        public string SerializedDescription
        {
            get
            {
                // Description is always Base64 of its UTF-8 bytes, and null is written as an empty
                // string.
                var textInBytes = Encoding.UTF8.GetBytes(Description ?? string.Empty);
                return Convert.ToBase64String(textInBytes);
            }
            set
            {
                var textInBytes = Convert.FromBase64String(value);
                Description = Encoding.UTF8.Decode(textInBytes);
            }
        }

		[XmlIgnore]
		public string Description { get; set; }

		[XmlElement("Content")]
		public Content Content { get; set; }

		[XmlIgnore]
		public DateTime SigningDateTime { get; set; }

		[XmlElement("SigningDateTime")]
		public string SigningTimeStamp
		{
			get { return SigningDateTime.ToInvariantString("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
			set { SigningDateTime = value.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"); }
		}

		public EDocumentPrototype SetName(string value)
		{
			Name = value;
			return this;
		}

		public EDocumentPrototype SetDescription(string value)
		{
			Description = value;
			return this;
		}

		public EDocumentPrototype SetSigningDateTime(DateTime value)
		{
			SigningDateTime = value;
			return this;
		}
	}
}
