/*
 * Decodes the unrecoverable error byte of the full status reply. Only bit 0x01 (CutterError) and
 * bit 0x04 (RamError) become flags, and the other bits are not read.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HUnrecoverableErrorStatus : TG2480HBaseSingleByteStatus
    {
        public bool CutterError { get; private set; }
        public bool RamError { get; private set; }

        public TG2480HUnrecoverableErrorStatus(byte status) : base(status)
        {
            CutterError = HasValue(0x01);
            RamError = HasValue(0x04);
        }
    }
}
