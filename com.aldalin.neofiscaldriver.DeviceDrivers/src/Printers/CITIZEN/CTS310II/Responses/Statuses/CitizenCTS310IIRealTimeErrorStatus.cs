/*
 * Error flags of a real-time status reply; the adapter reads the cutter, unrecoverable and
 * auto-recoverable flags, never MechanismErrorOccurred.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses
{
    public class CitizenCTS310IIRealTimeErrorStatus
    {
        public bool MechanismErrorOccurred { get; set; }
        public bool AutoCutterErrorOccurred { get; set; }
        public bool UnrecoverableErrorOccurred { get; set; }
        public bool AutoRecoverableErrorOccurred { get; set; }
    }
}
