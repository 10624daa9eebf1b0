/*
 * Exception raised by the GTP180 driver code, built from a message alone with both other base
 * arguments null.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Exceptions
{
    public class SenorGTP180DriverException : AbstractDriverException
    {
        public SenorGTP180DriverException(string message) : base(message, null, null) { }
    }
}
