/*
 * Plain printer condition flags: paper low or out, cover open, knife jam, and temperature or
 * voltage out of range.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197PrinterStatus
	{
		public bool PaperLow { get; set; }
		public bool CoverOpened { get; set; }
		public bool PaperOut { get; set; }
		public bool KnifeJammed { get; set; }
		public bool TemperatureInvalidRange { get; set; }
		public bool VoltageInvalidRange { get; set; }
	}
}
