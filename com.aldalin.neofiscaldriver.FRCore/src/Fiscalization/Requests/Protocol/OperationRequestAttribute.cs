/*
 * Class attribute naming a request type's protocol descriptor; the serializer copies it to the XML
 * root's protocol-descriptor attribute.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol
{
	[AttributeUsage(AttributeTargets.Class)]
	public class OperationRequestAttribute : Attribute
	{
		public String ProtocolDescriptor { get; private set; }

		public OperationRequestAttribute(String versionDescriptor)
		{
			ProtocolDescriptor = versionDescriptor;
		}
	}
}
