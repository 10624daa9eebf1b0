/*
 * General printer flags; the adapter reads DrawerSignalHigh and reports the cash drawer open when
 * it is false.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses
{
    public class EpsonT88IVRealTimePrinterStatus
    {
        public bool DrawerSignalHigh { get; set; }

        public bool OnlineStatus { get; set; }

        public bool WaitingOnlineRecovery { get; set; }

        public bool FeedSwitchPressed { get; set; }
    }
}
