/*
 * Carries one flag, PaperOut, which the paper interpreter sets whenever bit 5 or bit 6 of the
 * status byte is set.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Paper status of Rongta RP328 printer (realtime)
    /// </summary> 
    public class RongtaRP328RealTimePaperStatus : IRongtaRP328RealTimeStatus {
        public bool PaperOut { get; set; }
    }
}
