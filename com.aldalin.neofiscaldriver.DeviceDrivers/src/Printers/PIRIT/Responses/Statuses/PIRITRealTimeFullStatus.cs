/*
 * Groups the four real-time status parts into one object, which the PIRIT adapter caches as a
 * unit. The adapter treats the printer as online only when all four parts are non-null. Setters
 * are protected, so the parts are fixed once constructed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimeFullStatus
    {
        public PIRITRealTimePrinterStatus PrinterStatus { get; protected set; }
        public PIRITRealTimeRS232CBusyStatus RS232CBusyStatus { get; protected set; }
        public PIRITRealTimeErrorStatus ErrorStatus { get; protected set; }
        public PIRITRealTimePaperStatus PaperStatus { get; protected set; }

        public PIRITRealTimeFullStatus(
            PIRITRealTimePrinterStatus printerStatus,
            PIRITRealTimeRS232CBusyStatus rs232CBusyStatus,
            PIRITRealTimeErrorStatus errorStatus,
            PIRITRealTimePaperStatus paperStatus)
        {
            this.PrinterStatus = printerStatus;
            this.RS232CBusyStatus = rs232CBusyStatus;
            this.ErrorStatus = errorStatus;
            this.PaperStatus = paperStatus;
        }
    }
}
