/*
 * Passes the protocol implementation and access password unchanged to BaseATOLMoneyBoxDriver and
 * adds no behavior of its own.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.ATOL
{
  public class AURAFR01MoneyBoxDriver : BaseATOLMoneyBoxDriver
  {
    public AURAFR01MoneyBoxDriver(ATOLProtocolImplementationV2 protocolImplementation, int accessPassword)
      : base(protocolImplementation, accessPassword)
    {
    }
  }
}
