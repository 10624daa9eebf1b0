/*
 * Serializes a request with XmlSerializer into an XDocument. When the request's class carries
 * OperationRequestAttribute, a protocol-descriptor attribute is added to the root. The document is
 * then returned as XML text, and a null request yields null.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Reflections;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol
{
	public static class OperationRequestSerializer
	{
		public static String SerializeToXml(IOperationRequest source)
		{
			if (source == null)
			{
				return null;
			}

			return
				SAVE_TO_STRING(
					ADD(
						SERIALIZE_TO_XDOCUMENT(source),
						OPERATION_REQUEST_META_INFORMATION(OF(source))));
		}

		private static XDocument SERIALIZE_TO_XDOCUMENT(Object source)
		{
			var result = new XDocument();
			using (var writer = result.CreateWriter())
			{
				// The serializer is built from the runtime type, so the members of the concrete
				// request are written, not only those of the interface.
				var serializer = new XmlSerializer(source.GetType());
				serializer.Serialize(writer, source);
			}
			return result;
		}

		private static XDocument ADD(this XDocument source, OperationRequestAttribute metaInfo)
		{
			// Without the attribute the document passes through unchanged.
			if (metaInfo != null)
			{
				source.Root.SetAttributeValue(
					"protocol-descriptor",
					metaInfo.ProtocolDescriptor);
			}

			return source;
		}

		private static String SAVE_TO_STRING(this XDocument source)
		{
			using (var stringWriter = new StringWriter())
			{
				// The inner writer is closed first so that everything it wrote reaches
				// stringWriter before ToString is called.
				using (var xmlTextWriter = new XmlTextWriter(stringWriter))
				{
					source.Save(xmlTextWriter);
				}

				return stringWriter.ToString();
			}
		}

		private static OperationRequestAttribute OPERATION_REQUEST_META_INFORMATION(IOperationRequest source)
		{
			return OPERATION_REQUEST_META_INFORMATION(source.GetType());
		}

		private static OperationRequestAttribute OPERATION_REQUEST_META_INFORMATION(Type source)
		{
			return source.GetAttribute<OperationRequestAttribute>(null);
		}

		/// <summary>
		/// Returns its argument unchanged.
		/// </summary>
		private static T OF<T>(T source)
		{
			return source;
		}
	}
}
