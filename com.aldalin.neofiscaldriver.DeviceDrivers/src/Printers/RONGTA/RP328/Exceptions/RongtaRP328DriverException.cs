/*
 * Driver exception for this printer, thrown for instance when the adapter gets no status during
 * construction.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Exceptions {
    public class RongtaRP328DriverException : DeviceDrivers.Exceptions.AbstractDriverException {
        #region Class Parametrized Constructors

        public RongtaRP328DriverException(string message) : base(message, null, null) { }

        #endregion
    }
}
