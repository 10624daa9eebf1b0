/*
 * Decodes the one-byte reply of the paper sensor and status queries. Each flag needs both bits of
 * its two-bit mask, so 0x01 alone leaves PaperNearEnd false.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HStatus : TG2480HBaseSingleByteStatus
    {
        public bool PaperNearEnd { get; private set; }
        public bool PaperEnd { get; private set; }

        public TG2480HStatus(byte status) : base(status)
        {
            PaperNearEnd = HasValue(0x03);
            PaperEnd = HasValue(0x0C);
        }
    }
}
