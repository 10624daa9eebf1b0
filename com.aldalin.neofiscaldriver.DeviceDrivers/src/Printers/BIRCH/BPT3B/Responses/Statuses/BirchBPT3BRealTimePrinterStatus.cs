/*
 * Printer status flags; the adapter reads only DrawerSignalHigh, reporting the drawer open when it
 * is false.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses
{
    public class BirchBPT3BRealTimePrinterStatus
    {
        public bool DrawerSignalHigh { get; set; }
        public bool OnlineStatus { get; set; }
    }
}
