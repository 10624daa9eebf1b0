using com.aldalin.deviceservice.Loggers;
using com.aldalin.deviceservice.Models.Services;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Implementations.AdaptableProgram;
using com.aldalin.neofiscaldriver.DeviceDrivers.Models;
using com.aldalin.deviceservice.Models.Data.DeviceChunks;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol;
using com.aldalin.neofiscaldriver.DeviceDrivers.Models.Options;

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
