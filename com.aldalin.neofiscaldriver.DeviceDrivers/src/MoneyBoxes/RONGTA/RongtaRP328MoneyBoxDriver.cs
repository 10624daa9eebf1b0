/*
 * Opens a Rongta RP328 cash drawer by casting the drawer number to
 * RongtaRP328DrawerKickoutConnector and asking RongtaRP328DeviceDriver.GeneratePulse for a pulse.
 * The ON and OFF periods are read from providers at each call.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.RONGTA
{
  public class RongtaRP328MoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    private Func<byte> PulseONPeriodProvider { get; set; }

    private Func<byte> PulseOFFPeriodProvider { get; set; }

    private RongtaRP328DeviceDriver DeviceDriver { get; set; }

    public RongtaRP328MoneyBoxDriver(RongtaRP328DeviceDriver deviceDriver, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      DeviceDriver = deviceDriver;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // The enum cast does not reject numbers that have no defined connector. The ON provider runs
      // before the OFF provider.
      DeviceDriver.GeneratePulse((RongtaRP328DrawerKickoutConnector) moneyBoxNumber, PulseONPeriodProvider(), PulseOFFPeriodProvider());
    }

    /// <summary>
    /// The device driver is not disposed here.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
