/*
 * Three error flags from a real-time status reply, read by the adapter's KnifeError, Jammed and
 * fault properties.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses
{
    public class SenorGTP180RealTimeErrorStatus
    {
        public bool AutoCutterError { get; set; }

        public bool UnrecoverableError { get; set; }

        public bool AutoRecoverableError { get; set; }
    }
}
