/*
 * Opens a cash drawer on a Birch BPT3B printer by delegating to BirchBPT3BDeviceDriver. The pulse
 * ON and OFF periods come from two providers, which are called on every open.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.BIRCH
{
  public class BirchBPT3BMoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    private BirchBPT3BDeviceDriver DeviceDriver { get; set; }

    protected Func<byte> PulseONPeriodProvider { get; private set; }

    protected Func<byte> PulseOFFPeriodProvider { get; private set; }

    public BirchBPT3BMoneyBoxDriver(BirchBPT3BDeviceDriver deviceDriver, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      DeviceDriver = deviceDriver;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // The byte is cast straight to BirchBPT3BDrawer, and a C# enum cast does not check that the
      // value is a defined member. The ON provider is called before the OFF provider.
      DeviceDriver.GeneratePulseToOpenCashDrawer((BirchBPT3BDrawer) moneyBoxNumber, PulseONPeriodProvider(), PulseOFFPeriodProvider());
    }

    /// <summary>
    /// Releases nothing, so the device driver passed in is not disposed here.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
