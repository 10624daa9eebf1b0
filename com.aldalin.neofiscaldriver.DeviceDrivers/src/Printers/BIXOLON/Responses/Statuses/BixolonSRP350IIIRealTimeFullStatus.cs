/*
 * Groups the four real-time status parts that the adapter reads through its status cache. The
 * parts are set by this constructor, and only a subclass can change them because the setters are
 * protected. The constructor accepts null for any part; the adapter then reports itself offline,
 * since IsOnline requires all four parts.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses
{
    public class BixolonSRP350IIIRealTimeFullStatus
    {
        public BixolonSRP350IIIRealTimePrinterStatus PrinterStatus { get; protected set; }

        public BixolonSRP350IIIRealTimeOfflineStatus OfflineStatus { get; protected set; }

        public BixolonSRP350IIIRealTimeErrorStatus ErrorStatus { get; protected set; }

        public BixolonSRP350IIIRealTimePaperStatus PaperStatus { get; protected set; }



        public BixolonSRP350IIIRealTimeFullStatus(BixolonSRP350IIIRealTimePrinterStatus printerStatus,
            BixolonSRP350IIIRealTimeOfflineStatus offlineStatus,
            BixolonSRP350IIIRealTimeErrorStatus errorStatus,
            BixolonSRP350IIIRealTimePaperStatus paperStatus)
        {
            this.PrinterStatus = printerStatus;
            this.OfflineStatus = offlineStatus;
            this.ErrorStatus = errorStatus;
            this.PaperStatus = paperStatus;
        }
    }
}
