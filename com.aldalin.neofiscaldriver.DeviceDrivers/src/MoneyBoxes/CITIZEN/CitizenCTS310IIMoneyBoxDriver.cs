/*
 * Opens a cash drawer on a Citizen CT-S310II by sending a five-byte command through
 * CitizenCTS310IIProtocolImplementation. The command is two fixed bytes, then the drawer number,
 * then the two pulse periods, which are read from providers on each call.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.CITIZEN
{
  public class CitizenCTS310IIMoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    protected const byte ESC = 27;
    protected const byte _p = 112;

    protected CitizenCTS310IIProtocolImplementation ProtocolImplementation { get; private set; }

    protected Func<byte> PulseONPeriodProvider { get; private set; }

    protected Func<byte> PulseOFFPeriodProvider { get; private set; }

    public CitizenCTS310IIMoneyBoxDriver(CitizenCTS310IIProtocolImplementation protocolImplementation, Func<byte> pulseONPeriodProvider, Func<byte> pulseOFFPeriodProvider)
    {
      ProtocolImplementation = protocolImplementation;
      PulseONPeriodProvider = pulseONPeriodProvider;
      PulseOFFPeriodProvider = pulseOFFPeriodProvider;
    }

    public void OpenMoneyBox(byte moneyBoxNumber)
    {
      // The values 27 and 112 are the same as ESC and _p above.
      byte escapeByte = (byte)27;
      byte commandByte = (byte)112;
      // The drawer number is passed through without a range check. The ON provider runs before the
      // OFF provider.
      byte drawerNumber = moneyBoxNumber;
      byte pulseONPeriod = PulseONPeriodProvider();
      byte pulseOFFPeriod = PulseOFFPeriodProvider();
      ProtocolImplementation.SendCommand(escapeByte, commandByte, drawerNumber, pulseONPeriod, pulseOFFPeriod);
    }

    /// <summary>
    /// Leaves ProtocolImplementation undisposed.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
