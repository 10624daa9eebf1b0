/*
 * Carries the error flags read from the real-time error status byte. The error interpreter sets
 * AutoCutterError from bit 3, UnrecoverableError from bit 5 and AutorecoverableError from bit 6.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Error status of Rongta RP328 printer (realtime)
    /// </summary> 
    public class RongtaRP328RealTimeErrorStatus : IRongtaRP328RealTimeStatus {
        #region Status

        public bool AutoCutterError { get; set; }
        public bool UnrecoverableError { get; set; }
        public bool AutorecoverableError { get; set; }

        #endregion
    } 
}
