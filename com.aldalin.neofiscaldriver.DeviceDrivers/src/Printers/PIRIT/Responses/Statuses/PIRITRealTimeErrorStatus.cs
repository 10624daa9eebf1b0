/*
 * Error flags from the real-time status; all except MechanismErrorOccurred are read by the PIRIT
 * adapter.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimeErrorStatus
    {
        public bool MechanismErrorOccurred { get; set; }
        public bool AutoCutterErrorOccurred { get; set; }
        public bool UnrecoverableErrorOccurred { get; set; }
        public bool AutoRecoverableErrorOccurred { get; set; }
    }
}
