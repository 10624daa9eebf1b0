/*
 * Offline flags. Of these the adapter reads only CoverOpen, which makes PaperFixated false and so
 * sets ErrorCondition.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses
{
    public class BixolonSRP350IIIRealTimeOfflineStatus
    {
        public bool CoverOpen { get; set; }

        public bool FeedSwitchPressed { get; set; }

        public bool PrintingStoppedOfPaperOut { get; set; }

        public bool ErrorOccured { get; set; }
    }
}
