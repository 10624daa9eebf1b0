/*
 * Exception for the NCR7197 driver that carries only a message; both other base arguments are
 * null.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Exceptions
{
	public class NCR7197DriverException : AbstractDriverException
	{
		public NCR7197DriverException(string message)
			: base(message, null, null)
		{
		}
	}
}
