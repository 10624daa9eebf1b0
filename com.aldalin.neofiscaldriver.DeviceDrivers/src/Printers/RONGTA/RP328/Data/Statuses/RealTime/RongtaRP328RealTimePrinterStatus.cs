/*
 * Carries the real-time printer status, keeping only the drawer signal level as a single flag.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Printer status of Rongta RP328 printer (realtime)
    /// </summary> 
    public class RongtaRP328RealTimePrinterStatus : IRongtaRP328RealTimeStatus {
        public bool DrawerSignalHigh { get; set; }
    }
}
