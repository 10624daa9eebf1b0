/*
 * Holds two flags, one for whether each cash drawer is closed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197PeripheralDeviceStatus
	{
		public bool DrawerOneClosed { get; set; }
		public bool DrawerTwoClosed { get; set; }
	}
}
