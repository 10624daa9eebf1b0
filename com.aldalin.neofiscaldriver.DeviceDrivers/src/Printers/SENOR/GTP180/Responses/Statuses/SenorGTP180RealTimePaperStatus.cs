/*
 * Paper sensor flags, read by the adapter as PaperNearEnd and PaperOut.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses
{
    public class SenorGTP180RealTimePaperStatus
    {
        public bool PaperLow { get; set; }
        public bool PaperOut { get; set; }
    }
}
