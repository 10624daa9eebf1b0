/*
 * Paper sensor flags; the adapter maps PaperLow to PaperNearEnd and PaperOut to PaperOut.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses
{
    public class EpsonT88IVRealTimePaperStatus
    {
        public bool PaperLow { get; set; }
        public bool PaperOut { get; set; }
    }
}
