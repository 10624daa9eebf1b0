/*
 * Implements the settings-table contract by passing each read and write, with its arguments
 * unchanged, to the SHTRIHDeviceDriver given to the constructor.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    /// <summary>
    /// Таблицы настроек, хранящиеся в ФР ШТРИХ
    /// </summary>
    public class SHTRIHTableStorageAdapter : ITableStorageDriver
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every call goes to the same device
        /// driver.
        /// </summary>
        protected SHTRIHDeviceDriver DeviceDriver { get; private set; }

        public SHTRIHTableStorageAdapter(SHTRIHDeviceDriver deviceDriver)
        {
            DeviceDriver = deviceDriver;
        }

        public byte[] ReadValue(byte tableNumber, ushort tableRow, byte tableField)
        {
            return DeviceDriver.ReadTableValue(tableNumber, tableRow, tableField);
        }

        public void WriteValue(byte tableNumber, ushort tableRow, byte tableField, byte[] value)
        {
            DeviceDriver.WriteTableValue(tableNumber, tableRow, tableField, value);
        }

        /// <summary>
        /// Does nothing: the wrapped device driver is not disposed here and stays usable after the
        /// adapter is disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
