/*
 * Printer-status flags; the adapter reads only DrawerSignalHigh, reporting the drawer open when it
 * is false.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses
{
    public class CitizenCTS310IIRealTimePrinterStatus
    {
        public bool DrawerSignalHigh { get; set; }
        public bool OnlineStatus { get; set; }
        public bool WaitingOnlineRecovery { get; set; }
        public bool FeedSwitchPressed { get; set; }
    }
}
