/*
 * Driver error type the adapter throws when the initial status query gets no answer; it derives
 * from AbstractDriverException.
 */
#region

using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

#endregion

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Exceptions
{
    public class EpsonT88IVDriverException : AbstractDriverException
    {
        public EpsonT88IVDriverException(string message)
            : base(message)
        { }
    }
}
