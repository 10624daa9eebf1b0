/*
 * Reads the request inside a signedXmlRequest of the OFD's SOAP service: the XmlSerializer document of a
 * Fiscalization/Service/Requests class (root IncomeOperationRequest, XReportRequest, ...), enveloped by its XML
 * signature, which is not checked here. Values are in the client's wire form: dates "dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz",
 * invariant decimals, quantities and percents in thousandths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace OFDServer
{
    public class SignedRequest
    {
        private const string DATE_TIME_FORMAT = "dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz";

        private static readonly XNamespace XSI = "http://www.w3.org/2001/XMLSchema-instance";

        public XElement Root { get; }

        public string Name => Root.Name.LocalName;

        public SignedRequest(string signedXml)
        {
            if (string.IsNullOrEmpty(signedXml))
                throw new FormatException("Пустой запрос");

            Root = XDocument.Parse(signedXml).Root
                .DescendantsAndSelf()
                .FirstOrDefault(x => x.Name.LocalName.EndsWith("Request"))
                ?? throw new FormatException("В документе нет запроса");
        }

        public string Text(string name) => Text(Root, name);

        public decimal Decimal(string name) => Decimal(Root, name);

        public DateTimeOffset? DateTime(string name)
        {
            string value = Text(name);
            return value == null ? (DateTimeOffset?)null : DateTimeOffset.ParseExact(value, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public IEnumerable<XElement> List(string name) => List(Root, name);

        public static IEnumerable<XElement> List(XElement source, string name) =>
            source.Elements().Where(x => x.Name.LocalName == name).SelectMany(x => x.Elements());

        public static XElement Child(XElement source, string name) =>
            source.Elements().FirstOrDefault(x => x.Name.LocalName == name);

        public static string Text(XElement source, string name) => Child(source, name)?.Value;

        public static decimal Decimal(XElement source, string name)
        {
            string value = Text(source, name);
            return string.IsNullOrEmpty(value) ? 0m : decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>Name of the class an element was written for: xsi:type, else the element's own name.</summary>
        public static string Kind(XElement source) =>
            (string)source.Attribute(XSI + "type") ?? source.Name.LocalName;
    }
}
