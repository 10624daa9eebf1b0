/*
 * Driver exception carrying only a message; the adapter throws it when the printer returns no
 * status.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Exceptions
{
    public class CitizenCTS310IIDriverException : AbstractDriverException
    {
        public CitizenCTS310IIDriverException(string message) : base(message, null, null) { }
    }
}
