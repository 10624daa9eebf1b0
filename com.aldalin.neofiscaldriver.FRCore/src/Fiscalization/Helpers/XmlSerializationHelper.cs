/*
 * Turns objects into XML text and re-indents XML strings. Serialize writes an entity with
 * XmlSerializer into an in-memory writer, and FormatXml parses an XML string and rewrites it with
 * two-space indentation and platform newlines.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;



namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{
    public static class XmlSerializationHelper
    {
        public static string Serialize<T>(T entity)
        {
            using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(sw, new XmlWriterSettings
                {                    
                    Encoding = Encoding.UTF8
                }))
                {
                    // Uses the runtime type rather than T, so a derived object keeps its own
                    // members. A null entity throws NullReferenceException here.
                    var xmlSerializer = new XmlSerializer(entity.GetType());
                    xmlSerializer.Serialize(xmlWriter, entity);
                    return sw.ToString();
                }
            }
        }

        public static string FormatXml(this  String source)
        {
            var doc = new XmlDocument();
            // LoadXml throws XmlException if the source is not well-formed XML.
            doc.LoadXml(source);
            using(var sw = new StringWriterWithEncoding(Encoding.UTF8))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(sw, new XmlWriterSettings()
                                                               {
                                                                   Indent = true,
                                                                   IndentChars = "  ",
                                                                   NewLineChars = Environment.NewLine,
                                                                   NewLineHandling = NewLineHandling.Replace,
                                                                   Encoding = Encoding.UTF8
                                                               }))
                {
                    doc.Save(xmlWriter);
                }
            
                // Read after the XmlWriter's using block has closed, so the saved document has
                // been flushed into sw.
                return sw.ToString();
            }
                
        }       
    }
}
