/*
 * Real-time paper flags: whether paper is low or out.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197RealTimePaperStatus
	{
		public bool PaperLow { get; set; }
		public bool PaperOut { get; set; }
	}
}
