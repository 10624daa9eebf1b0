/*
 * Fixes the identity values of one concrete model: type and subtype 0, protocol version 1 with
 * subversion 5, model 1, language code 3 and a Cyrillic display name.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models
{
    public class SHTRIH_FR_F_KZ : AbstractModel
    {
		public override byte Type { get { return 0x0; } }
		public override byte SubType { get { return 0x0; } }
		public override byte ProtocolVersion { get { return 0x1; } }
		public override byte ProtocolSubVersion { get { return 0x5; } }
		public override byte Model { get { return 0x1; } }
		public override byte Language { get { return 0x3; } }
		public override string Name { get { return "ШТРИХ-ФР-Ф (Казахстан)"; } }
	}
}
