/*
 * Paper sensor flags, read by the adapter's PaperNearEnd and PaperOut properties.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses
{
    public class BirchBPT3BRealTimePaperStatus
    {
        public bool PaperLow { get; set; }
        public bool PaperOut { get; set; }
    }
}
