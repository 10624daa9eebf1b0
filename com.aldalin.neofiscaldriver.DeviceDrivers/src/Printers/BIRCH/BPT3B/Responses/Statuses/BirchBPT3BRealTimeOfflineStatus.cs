/*
 * Offline-cause flags; of these, the adapter reads only CoverOpen, for its CoverOpen and
 * PaperFixated properties.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses
{
    public class BirchBPT3BRealTimeOfflineStatus
    {
        public bool CoverOpen { get; set; }
        public bool FeedSwitchPressed { get; set; }
        public bool PrintingStoppedOfPaperOut { get; set; }
        public bool ErrorOccured { get; set; }
    }
}
