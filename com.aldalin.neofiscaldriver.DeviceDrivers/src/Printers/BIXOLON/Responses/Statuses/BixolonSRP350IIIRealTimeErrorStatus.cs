/*
 * Holds the auto-cutter error flag, which the adapter reads for both KnifeError and Jammed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses
{
    public class BixolonSRP350IIIRealTimeErrorStatus
    {
        public bool AutoCutterErrorOccurred { get; set; }
    }
}
