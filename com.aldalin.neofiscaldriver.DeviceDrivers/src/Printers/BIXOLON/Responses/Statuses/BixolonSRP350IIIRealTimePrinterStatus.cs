/*
 * Printer flags. The adapter reports the cash drawer open when DrawerSignalHigh is false and does
 * not read OnlineStatus.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses
{
    public class BixolonSRP350IIIRealTimePrinterStatus
    {
        public bool DrawerSignalHigh { get; set; }

        public bool OnlineStatus { get; set; }
    }
}
