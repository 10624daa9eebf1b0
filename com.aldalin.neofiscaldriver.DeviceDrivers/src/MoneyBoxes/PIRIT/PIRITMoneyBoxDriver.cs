/*
 * Opens a PIRIT cash drawer through PIRITDeviceDriverWrapper, passing the drawer number as a plain
 * byte. The pulse ON and OFF periods are read from the providers on each call.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.PIRIT
{
  public class PIRITMoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    private PIRITDeviceDriverWrapper DeviceDriver { get; set; }

    protected Func<byte> PulseONPeriodProvider { get; private set; }

    protected Func<byte> PulseOFFPeriodProvider { get; private set; }

    public PIRITMoneyBoxDriver(PIRITDeviceDriverWrapper deviceDriver, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      DeviceDriver = deviceDriver;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      DeviceDriver.GeneratePulseToOpenCashDrawer(moneyBoxNumber, PulseONPeriodProvider(), PulseOFFPeriodProvider());
    }

    /// <summary>
    /// Leaves the wrapper undisposed.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
