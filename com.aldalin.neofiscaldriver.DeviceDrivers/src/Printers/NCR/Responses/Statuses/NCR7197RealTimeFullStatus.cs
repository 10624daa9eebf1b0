/*
 * Groups the four real-time status parts (printer, RS-232C busy, error and paper) into one object
 * that is filled through its constructor.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197RealTimeFullStatus
	{
		public NCR7197RealTimePrinterStatus PrinterStatus { get; protected set; }
		public NCR7197RealTimeRS232CBusyStatus RS232CBusyStatus { get; protected set; }
		public NCR7197RealTimeErrorStatus ErrorStatus { get; protected set; }
		public NCR7197RealTimePaperStatus PaperStatus { get; protected set; }

		/// <summary>
		/// Stores each part as given, with no null checks; the protected setters let only
		/// subclasses replace a part afterward.
		/// </summary>
		public NCR7197RealTimeFullStatus(NCR7197RealTimePrinterStatus printerStatus,
										 NCR7197RealTimeRS232CBusyStatus rs232CBusyStatus,
										 NCR7197RealTimeErrorStatus errorStatus,
										 NCR7197RealTimePaperStatus paperStatus)
		{
			PrinterStatus = printerStatus;
			RS232CBusyStatus = rs232CBusyStatus;
			ErrorStatus = errorStatus;
			PaperStatus = paperStatus;
		}
	}
}
