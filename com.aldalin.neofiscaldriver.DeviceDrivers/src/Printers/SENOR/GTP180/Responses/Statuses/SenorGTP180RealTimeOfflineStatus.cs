/*
 * Offline-state flags; PlatenOpen drives the adapter's CoverOpen and so PaperFixated.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses
{
    public class SenorGTP180RealTimeOfflineStatus
    {
        public bool PlatenOpen { get; set; }

        public bool FeedButtonPressed { get; set; }

        public bool ErrorOccured { get; set; }
    }
}
