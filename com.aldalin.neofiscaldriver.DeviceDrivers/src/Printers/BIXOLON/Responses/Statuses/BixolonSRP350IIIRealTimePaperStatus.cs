/*
 * Paper flags. PaperOut sets the adapter's ErrorCondition, and PaperLow becomes PaperNearEnd.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses
{
    public class BixolonSRP350IIIRealTimePaperStatus
    {
        public bool PaperLow { get; set; }

        public bool PaperOut { get; set; }
    }
}
