/*
 * Reuses NCR7197MoneyBoxDriver unchanged. MEBIUS3KProtocolImplementation is accepted where the
 * base expects NCR7197ProtocolImplementation, so it converts to that type.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.NCR
{
  public class MEBIUS3KMoneyBoxDriver : NCR7197MoneyBoxDriver
  {
    public MEBIUS3KMoneyBoxDriver(MEBIUS3KProtocolImplementation protocolImplementation, Func<byte> periodProvider, Func<byte> delayProvider)
      : base(protocolImplementation, periodProvider, delayProvider)
    {
    }
  }
}
