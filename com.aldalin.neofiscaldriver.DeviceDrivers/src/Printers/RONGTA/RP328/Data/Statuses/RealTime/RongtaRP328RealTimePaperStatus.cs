/*
 * Carries two flags: PaperLow, which the paper interpreter sets whenever bit 2 or bit 3 of the
 * status byte is set, and PaperOut, set whenever bit 5 or bit 6 is.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Paper status of Rongta RP328 printer (realtime)
    /// </summary> 
    public class RongtaRP328RealTimePaperStatus : IRongtaRP328RealTimeStatus {
        public bool PaperLow { get; set; }
        public bool PaperOut { get; set; }
    }
}
