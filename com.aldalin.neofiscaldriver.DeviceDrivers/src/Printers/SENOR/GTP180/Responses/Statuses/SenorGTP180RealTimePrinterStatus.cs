/*
 * Drawer signal flag; the adapter reports the drawer open whenever it is not high.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses
{
    public class SenorGTP180RealTimePrinterStatus
    {
        public bool DrawerSignalHigh { get; set; }
    }
}
