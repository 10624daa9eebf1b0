/*
 * Bundles the four real-time status parts into one value, which the adapter caches and reads
 * through its sub-status getters.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses
{
    public class BirchBPT3BRealTimeFullStatus
    {
        /// <summary>
        /// Setters are protected, so outside subclasses the parts are fixed at construction. The
        /// constructor accepts null parts without checks, and any null part makes the adapter
        /// report the device as offline.
        /// </summary>
        public BirchBPT3BRealTimePrinterStatus PrinterStatus { get; protected set; }
        public BirchBPT3BRealTimeOfflineStatus OfflineStatus { get; protected set; }
        public BirchBPT3BRealTimeErrorStatus ErrorStatus { get; protected set; }
        public BirchBPT3BRealTimePaperStatus PaperStatus { get; protected set; }

        public BirchBPT3BRealTimeFullStatus(BirchBPT3BRealTimePrinterStatus printerStatus, BirchBPT3BRealTimeOfflineStatus offlineStatus, BirchBPT3BRealTimeErrorStatus errorStatus, BirchBPT3BRealTimePaperStatus paperStatus)
        {
            this.PrinterStatus = printerStatus;
            this.OfflineStatus = offlineStatus;
            this.ErrorStatus = errorStatus;
            this.PaperStatus = paperStatus;
        }
    }
}
