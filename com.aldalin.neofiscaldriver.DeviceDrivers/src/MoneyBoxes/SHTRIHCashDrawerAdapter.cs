/*
 * Adapts SHTRIHDeviceDriver to IMoneyBoxDriver. Opening forwards the drawer number to
 * OpenCashDrawer unchanged, and Dispose leaves the device driver untouched.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes
{
  public class SHTRIHCashDrawerAdapter : IMoneyBoxDriver, IDisposable
  {
    public SHTRIHDeviceDriver DeviceDriver { get; protected set; }

    public SHTRIHCashDrawerAdapter(SHTRIHDeviceDriver deviceDriver)
    {
      DeviceDriver = deviceDriver;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      DeviceDriver.OpenCashDrawer(moneyBoxNumber);
    }

    public void Dispose()
    {
    }
  }
}
