/*
 * Holds the offline flags of a real-time status reply; of these the adapter reads only CoverOpen,
 * which drives CoverOpen and PaperFixated.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses
{
    public class EpsonT88IVRealTimeOfflineStatus
    {
        public bool CoverOpen { get; set; }

        public bool FeedSwitchPressed { get; set; }

        public bool PrintingStoppedOfPaperOut { get; set; }

        public bool ErrorOccured { get; set; }
    }
}
