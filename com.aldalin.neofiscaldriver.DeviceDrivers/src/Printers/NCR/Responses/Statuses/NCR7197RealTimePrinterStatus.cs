/*
 * Real-time printer flags: drawers closed and busy on RS-232C.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197RealTimePrinterStatus
	{
		public bool DrawersClosed { get; set; }
		public bool BusyAtRS232C { get; set; }
	}
}
