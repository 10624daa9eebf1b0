/*
 * Error flags of a real-time status reply; the adapter's KnifeError, Jammed, UnrecoverableError
 * and AutoRecoverableError read them, and they feed ErrorCondition.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses
{
    public class BirchBPT3BRealTimeErrorStatus
    {
        public bool AutoCutterErrorOccurred { get; set; }
        public bool UnrecoverableErrorOccurred { get; set; }
        public bool AutoRecoverableErrorOccurred { get; set; }
    }
}
