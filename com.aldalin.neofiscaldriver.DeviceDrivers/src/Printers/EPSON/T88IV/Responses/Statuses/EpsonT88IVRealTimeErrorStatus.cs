/*
 * Holds the error flags of a real-time status reply; the adapter derives KnifeError, Jammed,
 * UnrecoverableError and AutoRecoverableError from it.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses
{
    public class EpsonT88IVRealTimeErrorStatus
    {
        public bool MechanismErrorOccurred { get; set; }

        public bool AutoCutterErrorOccurred { get; set; }

        public bool UnrecoverableErrorOccurred { get; set; }

        public bool AutoRecoverableErrorOccurred { get; set; }
    }
}
