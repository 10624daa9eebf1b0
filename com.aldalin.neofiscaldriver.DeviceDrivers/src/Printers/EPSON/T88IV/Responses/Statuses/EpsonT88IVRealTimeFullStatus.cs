/*
 * Bundles the four real-time status replies of the EpsonT88IV printer into one object. The values
 * are stored as passed, without checks. Their setters are protected, so only this class and its
 * subclasses can replace them after construction.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Responses.Statuses
{
    public class EpsonT88IVRealTimeFullStatus
    {
        public EpsonT88IVRealTimePrinterStatus PrinterStatus { get; protected set; }
        public EpsonT88IVRealTimeOfflineStatus OfflineStatus { get; protected set; }
        public EpsonT88IVRealTimeErrorStatus ErrorStatus { get; protected set; }
        public EpsonT88IVRealTimePaperStatus PaperStatus { get; protected set; }

        public EpsonT88IVRealTimeFullStatus(EpsonT88IVRealTimePrinterStatus printerStatus, EpsonT88IVRealTimeOfflineStatus offlineStatus, EpsonT88IVRealTimeErrorStatus errorStatus, EpsonT88IVRealTimePaperStatus paperStatus)
        {
            PrinterStatus = printerStatus;
            OfflineStatus = offlineStatus;
            ErrorStatus = errorStatus;
            PaperStatus = paperStatus;
        }
    }
}
