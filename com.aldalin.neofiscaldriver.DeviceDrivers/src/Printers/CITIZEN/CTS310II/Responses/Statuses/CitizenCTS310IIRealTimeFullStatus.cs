/*
 * Groups the four real-time sub-statuses into one snapshot whose parts can be set only by this
 * class or a subclass. The adapter caches one instance and derives every state property from it,
 * treating a missing part as offline.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses
{
    public class CitizenCTS310IIRealTimeFullStatus
    {
        public CitizenCTS310IIRealTimePrinterStatus PrinterStatus { get; protected set; }
        public CitizenCTS310IIRealTimeOfflineStatus OfflineStatus { get; protected set; }
        public CitizenCTS310IIRealTimeErrorStatus ErrorStatus { get; protected set; }
        public CitizenCTS310IIRealTimePaperStatus PaperStatus { get; protected set; }

        /// <summary>
        /// Stores the parts as given without null checks; a null part makes the adapter report the
        /// printer offline.
        /// </summary>
        public CitizenCTS310IIRealTimeFullStatus(CitizenCTS310IIRealTimePrinterStatus printerStatus, CitizenCTS310IIRealTimeOfflineStatus offlineStatus, CitizenCTS310IIRealTimeErrorStatus errorStatus, CitizenCTS310IIRealTimePaperStatus paperStatus)
        {
            PrinterStatus = printerStatus;
            OfflineStatus = offlineStatus;
            ErrorStatus = errorStatus;
            PaperStatus = paperStatus;
        }
    }
}
