/*
 * Driver exception for PIRIT errors that carries only a message, with null for both other base
 * arguments.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Exceptions
{
    public class PIRITDriverException : AbstractDriverException
    {
        public PIRITDriverException(string message) : base(message, null, null) { }
    }
}
