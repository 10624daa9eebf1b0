/*
 * Byte-level printer transport contract: send bytes, read buffered bytes or one byte, dispose.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public interface IProtocolImplementation : IDisposable
    {
        void Write(params byte[] bytes);
        byte[] ReadExisting();
        byte ReadByte();
    }
}
