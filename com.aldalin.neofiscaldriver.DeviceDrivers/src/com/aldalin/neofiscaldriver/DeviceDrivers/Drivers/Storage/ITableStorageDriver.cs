/*
 * Contract for reading and writing one device settings field as raw bytes, addressed by table
 * number, row and field.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    /// <summary>
    /// Таблицы настроек устройства
    /// </summary>
    public interface ITableStorageDriver : IDisposable
    {
        byte[] ReadValue(byte tableNumber, ushort tableRow, byte tableField);

        void WriteValue(byte tableNumber, ushort tableRow, byte tableField, byte[] value);
    }
}
