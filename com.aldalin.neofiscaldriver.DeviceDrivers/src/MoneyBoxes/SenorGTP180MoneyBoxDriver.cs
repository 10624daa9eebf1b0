/*
 * Opens a cash drawer on a Senor GTP-180 by sending two fixed bytes, the drawer number and two
 * pulse periods through SenorGTP180ProtocolImplementation. Both periods are queried from their
 * providers on every open.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes
{
  public class SenorGTP180MoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    protected const byte ESC = 27;
    protected const byte _p = 112;

    protected SenorGTP180ProtocolImplementation ProtocolImplementation { get; private set; }

    protected Func<byte> PulseONPeriodProvider { get; private set; }

    protected Func<byte> PulseOFFPeriodProvider { get; private set; }

    public SenorGTP180MoneyBoxDriver(SenorGTP180ProtocolImplementation protocolImplementation, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      ProtocolImplementation = protocolImplementation;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // The literals match ESC and _p. The ON period provider is called before the OFF one.
      ProtocolImplementation.SendCommand((byte)27, (byte)112, moneyBoxNumber, PulseONPeriodProvider(), PulseOFFPeriodProvider());
    }

    /// <summary>
    /// ProtocolImplementation is not disposed by this class.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
