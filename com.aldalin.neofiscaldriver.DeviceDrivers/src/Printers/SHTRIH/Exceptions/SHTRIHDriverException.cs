/*
 * Exception for SHTRIH driver failures carrying a one-byte error code. The constructor casts the
 * int to byte (256 becomes 0), and ErrorCode casts the base Key back.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Exceptions
{
    public class SHTRIHDriverException : AbstractDriverException
    {
        public new byte ErrorCode { get { return (byte)Key; } }

        public SHTRIHDriverException(int errorCode, string message, Exception innerException)
            : base(message, (byte)errorCode, innerException)
        {
        }
    }
}
