/*
 * Identifies one cash-register model to the driver by overriding the AbstractModel identity values
 * with fixed numbers and a display name.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models
{
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models.Base;

    public class SHTRIH_FR_PTK_RR_02_KZ : AbstractModel
    {
        public override byte Type { get { return 0; } }

        public override byte SubType { get { return 0; } }

        public override byte ProtocolVersion { get { return 1; } }

        public override byte ProtocolSubVersion { get { return 12; } }

        /// <summary>
        /// Model code 23 and protocol subversion 12 are what set this class apart from
        /// SHTRIH_M_FR_KZ, which reports 250 and 5.
        /// </summary>
        public override byte Model { get { return 23; } }

        public override byte Language { get { return 3; } }

        public override string Name { get { return "ФР-ПТК-RR-02KZ"; } }
    }
}
