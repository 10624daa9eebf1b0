/*
 * Opens a cash drawer on a Bixolon SRP-350III through BixolonSRP350IIIDeviceDriver. The drawer
 * number becomes a BixolonSRP350IIIDrawer, and pulse timings come from providers queried on every
 * call.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.BIXOLON
{
  public class BixolonSRP350IIIMoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    private BixolonSRP350IIIDeviceDriver DeviceDriver { get; set; }

    protected Func<byte> PulseONPeriodProvider { get; private set; }

    protected Func<byte> PulseOFFPeriodProvider { get; private set; }

    public BixolonSRP350IIIMoneyBoxDriver(BixolonSRP350IIIDeviceDriver deviceDriver, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      DeviceDriver = deviceDriver;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // The enum cast accepts any byte, including undefined drawer values. The ON period is
      // evaluated before the OFF period.
      DeviceDriver.GeneratePulseToOpenCashDrawer((BixolonSRP350IIIDrawer) moneyBoxNumber, PulseONPeriodProvider(), PulseOFFPeriodProvider());
    }

    /// <summary>
    /// Does not dispose the device driver it was given.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
