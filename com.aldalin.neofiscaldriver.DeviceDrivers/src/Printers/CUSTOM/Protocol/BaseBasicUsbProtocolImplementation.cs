/*
 * Implements the byte channel over LibUsbDotNet for the USB device matching a vendor and product
 * id. The constructor opens the device at once. SendData and ReadData run their endpoint transfers
 * inside ReconnectOnError, which retries up to reconnectCount times, sleeping, logging and
 * reopening the device after each failure. Reconnect closes and reopens the device, then raises
 * Reconnected so subscribers can set the device up again, with the reconnecting flag set around
 * that step. The usbDevice field is shared by every transfer and is closed by Dispose.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol.Base;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol {
  public abstract class BaseBasicUsbProtocolImplementation : BaseProtocolImplementation {
    private const byte CONFIGURATION_NUMBER = 1;
    private const byte INTERFACE_ID = 0;

    private UsbDevice usbDevice;
    private readonly int vid;
    private readonly int pid;
    private bool reconnecting;

    public override event EventHandler Reconnected;

    private readonly int readTimeout;
    private readonly int writeTimeout;
    private readonly int reconnectCount;
    private readonly int reconnectTimeout;

    /// <summary>
    /// Connect runs in the constructor, so construction throws DriverException when no device with
    /// these ids is found.
    /// </summary>
    protected BaseBasicUsbProtocolImplementation(int vid, int pid, int readTimeout, int writeTimeout, int reconnectCount, int reconnectTimeout) {
      this.vid = vid;
      this.pid = pid;
      this.readTimeout = readTimeout;
      this.writeTimeout = writeTimeout;
      this.reconnectCount = reconnectCount;
      this.reconnectTimeout = reconnectTimeout;
      Connect();
    }

    public override void SendData(params byte[] data) {
      ReconnectOnError(() => {
        int writeCount;
        var writer = usbDevice.ActiveEndpoints.OfType<UsbEndpointWriter>().FirstOrDefault();
        if (writer == null) {
          throw new DriverException("Не найден UsbEndpointWriter");
        }
        // A non-None code becomes a DriverException, which ReconnectOnError catches and turns into
        // a sleep, a log entry and a reconnect.
        ErrorCode err = writer.Write(data, 0, data.Length, writeTimeout, out writeCount);
        if (err != ErrorCode.None) {
          throw new DriverException(string.Format("При попытке записи данных произошла ошибка: [{0}] ({1}): {2}",
              err, UsbDevice.LastErrorNumber, UsbDevice.LastErrorString));
        }
      });
    }

    public override byte[] ReadData(int length) {
      return ReconnectOnError(() => {
        int readCount;
        var data = new byte[length];
        var reader = usbDevice.ActiveEndpoints.OfType<UsbEndpointReader>().FirstOrDefault();
        if (reader == null) {
          throw new DriverException("Не найден UsbEndpointReader");
        }
        ErrorCode err = reader.Read(data, 0, data.Length, readTimeout, out readCount);
        if (err != ErrorCode.None) {
          throw new DriverException(string.Format("При попытке чтения данных произошла ошибка: [{0}] ({1}): {2}",
              err, UsbDevice.LastErrorNumber, UsbDevice.LastErrorString));
        }
        // The array is shrunk to the bytes actually received, so the result can be shorter than
        // length; for example, asking for 64 when the device sends 3 returns 3 bytes.
        Array.Resize(ref data, readCount);
        return data;
      });
    }

    protected void Connect() {
      // Close returns at once on null, so the first Connect from the constructor only opens.
      Close(usbDevice);
      usbDevice = Open(vid, pid);
    }

    protected void Reconnect() {
      ReconnectionStarted();
      Connect();
      RaiseReconnected();
      ReconnectionCompleted();
    }

    /// <summary>
    /// Takes the first device whose ids match. For a whole device it selects configuration 1 and
    /// claims interface 0 before any transfer. Opening reader Ep01 and writer Ep02 here puts them
    /// in ActiveEndpoints, where SendData and ReadData look them up.
    /// </summary>
    protected static UsbDevice Open(int vid, int pid) {
      var usbDevice = UsbDevice.OpenUsbDevice(x => x.Vid == vid && x.Pid == pid) as UsbDevice;
      if (usbDevice == null) {
        throw new DriverException("Устройство не найдено");
      }
      var wholeUsbDevice = usbDevice as IUsbDevice;
      if (wholeUsbDevice != null) {
        wholeUsbDevice.SetConfiguration(CONFIGURATION_NUMBER);
        wholeUsbDevice.ClaimInterface(INTERFACE_ID);
      }
      var inEndpoint = usbDevice.OpenEndpointReader(ReadEndpointID.Ep01);
      inEndpoint.Abort();
      var outEndpoint = usbDevice.OpenEndpointWriter(WriteEndpointID.Ep02);
      outEndpoint.Abort();
      return usbDevice;
    }

    protected static void Close(global::LibUsbDotNet.UsbDevice usbDevice) {
      if (usbDevice == null) return;
      if (usbDevice.IsOpen) {
        var wholeUsbDevice = usbDevice as IUsbDevice;
        if (wholeUsbDevice != null) {
          wholeUsbDevice.ReleaseInterface(INTERFACE_ID);
        }
        usbDevice.Close();
      }
      // Exit runs whenever a device object exists, whether or not it was still open.
      UsbDevice.Exit();
    }

    /// <summary>
    /// Each attempt first checks that the device is present and alive; if it is not,
    /// DriverException is thrown at once with no retry. If Reconnect itself throws, for example
    /// when Open finds no device, that exception leaves this method. With reconnectCount 3, three
    /// failed attempts mean three reconnects, and then the generic exception below. A count of 0 or
    /// less throws it without running code at all.
    /// </summary>
    protected T ReconnectOnError<T>(Func<T> code) {
      for (var i = 1; i <= reconnectCount; i++) {
        if (usbDevice == null || usbDevice.UsbRegistryInfo == null || !usbDevice.UsbRegistryInfo.IsAlive) {
          throw new DriverException("Потеряна связь с устройством");
        }
        try {
          return code();
        } catch (Exception exception) {
          // The flag is only set while Reconnect is running, so this branch catches a failure
          // inside a Reconnected handler that itself sends data through this method;
          // ReconnectionFailed then throws out of the whole nested chain instead of reconnecting
          // again.
          if (IsReconnecting()) {
            // если реконнект сам завершится плохо - выйдем из метода и не будем пытаться продолжать
            ReconnectionFailed();
          }
          System.Threading.Thread.Sleep(reconnectTimeout);
          Log.Error("Ошибка при попытке № {0} переподключиться к устройству: {1}", i, exception);
          Reconnect(); // переподключится после ошибки
        }
      }
      throw new Exception("Не удалось установить связь с устройством");
    }

    /// <summary>
    /// Adapts an action to the generic overload; the -1 is a placeholder result that is discarded.
    /// </summary>
    protected void ReconnectOnError(Action code) {
      ReconnectOnError(() => {
        code(); return -1;
      });
    }

    protected void RaiseReconnected() {
      // The handler is copied to a local so an unsubscribe between the null check and the call
      // cannot leave a null delegate to invoke.
      var reconnected = Reconnected;
      if (reconnected != null) reconnected(this, EventArgs.Empty);
    }

    private bool IsReconnecting() {
      return reconnecting;
    }

    private void ReconnectionStarted() {
      SetReconnectionFlag(true);
    }

    private void ReconnectionCompleted() {
      SetReconnectionFlag(false);
    }

    /// <summary>
    /// The flag is cleared before throwing, so later calls are not treated as nested reconnects
    /// even though ReconnectionCompleted is skipped.
    /// </summary>
    private void ReconnectionFailed() {
      SetReconnectionFlag(false);
      throw new Exception("Во время переподключения не удалось установить связь с устройством");
    }

    private void SetReconnectionFlag(bool value) {
      reconnecting = value;
    }

    public override void Dispose() {
      Close(usbDevice);
    }
  }
}
