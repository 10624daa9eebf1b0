/*
 * Offline-status flags; the adapter reads only CoverOpen, through PaperFixated and ErrorCondition.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses
{
    public class CitizenCTS310IIRealTimeOfflineStatus
    {
        public bool CoverOpen { get; set; }
        public bool FeedSwitchPressed { get; set; }
        public bool PrintingStoppedOfPaperOut { get; set; }
        public bool ErrorOccured { get; set; }
    }
}
