/*
 * Turns an operation request into an XML string. It serializes the request by its runtime type
 * into an XDocument. It then looks up the request type's OperationRequest attribute and, if one is
 * found, sets that descriptor as the root's protocol-descriptor attribute. Finally it writes the
 * document to a string. The private extension methods chain in that order, each returning the
 * document or metadata for the next step.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Reflections;
using com.aldalin.brasalor.Commons.Extensions;
using com.aldalin.brasalor.Commons.Extensions.ObjectExtension;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol
{
    public static class OperationRequestSerializer
    {
        /// <summary>
        /// A null request yields null. A type for which AttributeHelper finds no OperationRequest
        /// attribute produces the XML without the protocol-descriptor attribute.
        /// </summary>
        public static String SerializeToXml(IOperationRequest source)
        {
            //null
            if (source.IsNull())
            {
                return null;
            }
            //a) serialization
            //b) attribute
            //c) output
            return
                source
                    .SERIALIZE_TO_XDOCUMENT()
                    .ADD(
                        source
                            .OF<IOperationRequest>()
                            .OPERATION_REQUEST_META_INFORMATION())
                    .SAVE_TO_STRING();
        }

        /// <summary>
        /// Uses the runtime type, so the derived class's XmlRoot name and properties apply, not
        /// those of the static interface type. The using block closes the writer so all output is
        /// committed to the XDocument before it is returned.
        /// </summary>
        private static XDocument SERIALIZE_TO_XDOCUMENT(this object source)
        {
            var serializedSource = new XDocument();

            using (var writer = serializedSource.CreateWriter())
            {
                var serializer =
                    new XmlSerializer(
                        source.GetType());

                serializer.Serialize(
                    writer,
                    source);
            }

            return serializedSource;
        }

        /// <summary>
        /// Mutates the given document in place and returns it for chaining. A null metaInfo leaves
        /// the document unchanged.
        /// </summary>
        private static XDocument ADD(
            this XDocument source,
            OperationRequestAttribute metaInfo)
        {
            if (metaInfo.IsNotNull())
            {
                source.Root.SetAttributeValue(
                    "protocol-descriptor",
                    metaInfo.ProtocolDescriptor);
            }

            return source;
        }

        /// <summary>
        /// The inner XmlTextWriter is disposed first, so its output is flushed into the
        /// StringWriter before ToString reads it.
        /// </summary>
        private static String SAVE_TO_STRING(this XDocument source)
        {
            using (var oStream = new StringWriter())
            {
                using(var xmlTextWriter = new XmlTextWriter(oStream))
                {
                    source.Save(xmlTextWriter);
                }

                return oStream.ToString();
            }
        }

        private static OperationRequestAttribute OPERATION_REQUEST_META_INFORMATION(this IOperationRequest source)
        {
            return source.GetType().OPERATION_REQUEST_META_INFORMATION();
        }

        /// <summary>
        /// The attribute lookup itself is done by AttributeHelper.GetAttribute.
        /// </summary>
        private static OperationRequestAttribute OPERATION_REQUEST_META_INFORMATION(this Type source)
        {
            return
                AttributeHelper
                    .GetAttribute<OperationRequestAttribute>(
                        source);
        }

        /// <summary>
        /// Identity helper: returns the argument unchanged, letting a call chain state the static
        /// type T so the IOperationRequest overload of OPERATION_REQUEST_META_INFORMATION is
        /// chosen.
        /// </summary>
        private static T OF<T>(this T source)
        {
            return source;
        }
    }
}
