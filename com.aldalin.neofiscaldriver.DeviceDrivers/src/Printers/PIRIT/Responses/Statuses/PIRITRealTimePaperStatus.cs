/*
 * Paper flags read by the adapter's PaperOut and PaperNearEnd checks.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimePaperStatus
    {
        public bool PaperLow { get; set; }
        public bool PaperOut { get; set; }
    }
}
