/*
 * Describes a device model's identity as byte-valued type, subtype, protocol version and
 * subversion, model and language codes, plus a display name.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models.Base
{
    public abstract class AbstractModel
    {
		public abstract byte Type { get; }
		public abstract byte SubType { get; }
		public abstract byte ProtocolVersion { get; }
		public abstract byte ProtocolSubVersion { get; }
		public abstract byte Model { get; }
		public abstract byte Language { get; }
		public abstract string Name { get; }
	}
}
