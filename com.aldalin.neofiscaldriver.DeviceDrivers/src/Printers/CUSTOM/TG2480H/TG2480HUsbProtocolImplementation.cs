/*
 * Binds the generic USB protocol to this printer. It passes the fixed vendor and product IDs to
 * the base constructor together with the caller's timeout and reconnect settings.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H
{
    public class TG2480HUsbProtocolImplementation : BaseBasicUsbProtocolImplementation
    {
        // ReSharper disable InconsistentNaming
        public const int VID = 0xdd4;
        public const int PID = 0x1a8;
        // ReSharper restore InconsistentNaming

        public TG2480HUsbProtocolImplementation(int readTimeout, int writeTimeout, int reconnectCount, int reconnectTimeout)
            : base(VID, PID, readTimeout, writeTimeout, reconnectCount, reconnectTimeout)
        {
        }
    }
}
