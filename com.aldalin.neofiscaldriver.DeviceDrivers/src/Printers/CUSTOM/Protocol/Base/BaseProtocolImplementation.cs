/*
 * Abstract byte channel for CUSTOM printers: sends raw bytes, reads a requested length, announces
 * reconnections and releases the link on dispose.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol.Base {
  public abstract class BaseProtocolImplementation : IDisposable {
    public abstract event EventHandler Reconnected;
    public abstract void SendData(params byte[] data);
    public abstract byte[] ReadData(int length);

    public abstract void Dispose();
  }
}
