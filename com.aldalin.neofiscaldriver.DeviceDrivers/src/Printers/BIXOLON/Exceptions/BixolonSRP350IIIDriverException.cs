/*
 * Driver exception for the SRP-350III that carries only a message, passing null for the other two
 * base constructor arguments.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Exceptions
{
    public class BixolonSRP350IIIDriverException : AbstractDriverException
    {
        public BixolonSRP350IIIDriverException(string message)
            : base(message, null, null)
        {

        }
    }
}
