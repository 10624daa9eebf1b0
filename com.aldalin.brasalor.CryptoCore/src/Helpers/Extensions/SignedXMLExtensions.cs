/*
 * Parses the XML on every call, binds the ds prefix to the XML-DSig namespace, and returns the
 * inner text of the first matching node, or null if none matches.
 */
using System.Xml;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
    public static class SignedXMLExtensions
    {
        public static string GetNodeInnerText(this string sourceXml, string xpath)
        {
            var document = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during loading.
            document.XmlResolver = null;
            document.LoadXml(sourceXml);

            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");

            var node = document.SelectSingleNode(xpath, namespaceManager);
            return node != null ? node.InnerText : null;
        }
    }}
