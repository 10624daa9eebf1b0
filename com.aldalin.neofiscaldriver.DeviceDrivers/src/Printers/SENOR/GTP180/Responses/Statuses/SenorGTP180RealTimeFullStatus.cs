/*
 * Bundles the four real-time status parts into one snapshot, which the adapter caches and reads
 * for every state property. The constructor stores each part as given, null included, and the
 * adapter reports the device offline unless all four parts are present.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses
{
    public class SenorGTP180RealTimeFullStatus
    {
        public SenorGTP180RealTimePrinterStatus PrinterStatus { get; protected set; }

        public SenorGTP180RealTimeOfflineStatus OfflineStatus { get; protected set; }

        public SenorGTP180RealTimeErrorStatus ErrorStatus { get; protected set; }

        public SenorGTP180RealTimePaperStatus PaperStatus { get; protected set; }

        public SenorGTP180RealTimeFullStatus(SenorGTP180RealTimePrinterStatus printerStatus, SenorGTP180RealTimeOfflineStatus offlineStatus, SenorGTP180RealTimeErrorStatus errorStatus, SenorGTP180RealTimePaperStatus paperStatus)
        {
            PrinterStatus = printerStatus;
            OfflineStatus = offlineStatus;
            ErrorStatus = errorStatus;
            PaperStatus = paperStatus;
        }
    }
}
