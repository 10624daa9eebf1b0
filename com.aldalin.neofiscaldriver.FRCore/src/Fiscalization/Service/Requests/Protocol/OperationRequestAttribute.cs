/*
 * Class attribute that stores a protocol descriptor string. OperationRequestSerializer looks it up
 * on a request's type and writes the value as the XML root's protocol-descriptor attribute.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol
{
    [AttributeUsage(AttributeTargets.Class)]
    public class OperationRequestAttribute
        : Attribute
    {
        public String ProtocolDescriptor { get; }

        public OperationRequestAttribute(string versionDescriptor)
            : base()
        {
            this.ProtocolDescriptor = versionDescriptor;
        }
    }
}
