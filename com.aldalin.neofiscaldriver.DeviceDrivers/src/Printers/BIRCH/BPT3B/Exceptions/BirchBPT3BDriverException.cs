/*
 * Thrown by the adapter when the device returns no printer status; it passes only the message to
 * its base, with the other two arguments null.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Exceptions
{
    public class BirchBPT3BDriverException : AbstractDriverException
    {
        public BirchBPT3BDriverException(string message) : base(message, null, null)
        {
        }
    }
}
