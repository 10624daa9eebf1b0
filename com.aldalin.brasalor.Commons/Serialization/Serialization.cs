using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace com.aldalin.brasalor.Commons.Serialization.Base64
{
    public static class Base64Extensions
    {
        /// <summary>Base64 of the text's bytes in the encoding; null stays null.</summary>
        public static string EncodeToBase64(this string value, Encoding encoding)
        {
            return value == null ? null : Convert.ToBase64String(encoding.GetBytes(value));
        }

        /// <summary>The text whose bytes in the encoding the Base64 holds; null stays null.</summary>
        public static string DecodeFromBase64(this string value, Encoding encoding)
        {
            return value == null ? null : encoding.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// The decoded text when the value is Base64 whose text passes the check; else the value itself when
        /// it passes the check; else null.
        /// </summary>
        public static string TryToDecodeFromBase64(this string value, Encoding encoding, Func<string, bool> isValid)
        {
            if (value == null) return null;
            try
            {
                var decoded = value.DecodeFromBase64(encoding);
                if (isValid(decoded)) return decoded;
            }
            catch (FormatException)
            {
            }
            return isValid(value) ? value : null;
        }

        public static string Decode(this Encoding encoding, byte[] bytes)
        {
            return encoding.GetString(bytes);
        }
    }
}

namespace com.aldalin.brasalor.Commons.Serialization.JSON
{
    public static class JsonExtensions
    {
        public static string SerializeToJSON<T>(this T value, bool indented)
        {
            return JsonConvert.SerializeObject(value, indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }
    }
}

namespace com.aldalin.brasalor.Commons.Serialization.XML
{
    /// <summary>XML text of T objects (UTF-8, no namespace declarations added).</summary>
    public class XmlSerializationHelper<T>
    {
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        public string Serialize(T value)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = false }))
                {
                    serializer.Serialize(writer, value, namespaces);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
