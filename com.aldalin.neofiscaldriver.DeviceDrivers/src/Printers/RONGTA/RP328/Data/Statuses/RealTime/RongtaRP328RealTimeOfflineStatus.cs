/*
 * Carries the offline flags read from the real-time offline status byte. The offline interpreter
 * sets PlatenOpen from bit 2, FeedButtonPressed from bit 3 and ErrorOccured from bit 6.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Offline status of Rongta RP328 printer (realtime)
    /// </summary>
    public class RongtaRP328RealTimeOfflineStatus : IRongtaRP328RealTimeStatus {
        #region Status

        public bool PlatenOpen { get; set; }
        public bool FeedButtonPressed { get; set; }
        public bool ErrorOccured { get; set; }

        #endregion
    }
}
