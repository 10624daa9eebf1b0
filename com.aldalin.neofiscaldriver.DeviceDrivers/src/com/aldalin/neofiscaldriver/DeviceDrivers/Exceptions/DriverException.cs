/*
 * Concrete device driver exception; both constructors pass straight to the base, and only the
 * second one sets an error code key.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions
{
    public class DriverException : AbstractDriverException
    {
        public DriverException(string message)
            : base(message)
        {
        }

        public DriverException(string message, object key, Exception innerException)
            : base(message, key, innerException)
        {
        }
    }
}
