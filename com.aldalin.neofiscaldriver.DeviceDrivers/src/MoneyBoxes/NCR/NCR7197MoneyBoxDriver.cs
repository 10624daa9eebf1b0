/*
 * Opens a cash drawer on an NCR 7197 by sending two fixed bytes, the drawer number, a period and a
 * delay. The period and delay are taken from providers whenever OpenMoneyBox runs.
 * MEBIUS3KMoneyBoxDriver inherits this behavior unchanged.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.NCR
{
  public class NCR7197MoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    protected const byte ESC = 27;
    protected const byte _p = 112;

    protected NCR7197ProtocolImplementation ProtocolImplementation { get; private set; }

    protected Func<byte> PeriodProvider { get; private set; }

    protected Func<byte> DelayProvider { get; private set; }

    public NCR7197MoneyBoxDriver(NCR7197ProtocolImplementation protocolImplementation, Func<byte> periodProvider, Func<byte> delayProvider)
    {
      ProtocolImplementation = protocolImplementation;
      PeriodProvider = periodProvider;
      DelayProvider = delayProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // PeriodProvider is invoked before DelayProvider, and the drawer number is not
      // range-checked.
      ProtocolImplementation.SendCommand((byte)27, (byte)112, moneyBoxNumber, PeriodProvider(), DelayProvider());
    }

    /// <summary>
    /// Does not dispose ProtocolImplementation.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
