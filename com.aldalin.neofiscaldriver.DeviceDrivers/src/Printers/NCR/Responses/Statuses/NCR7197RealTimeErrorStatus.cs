/*
 * Real-time error flags: knife jam, unrecoverable error, and temperature or voltage out of range.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197RealTimeErrorStatus
	{
		public bool KnifeJammed { get; set; }
		public bool UnrecoverableError { get; set; }
		public bool TemperatureOrVoltageInvalidRange { get; set; }
	}
}
