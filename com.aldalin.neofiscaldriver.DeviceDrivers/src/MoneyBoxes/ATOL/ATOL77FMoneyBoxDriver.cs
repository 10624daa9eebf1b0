/*
 * Passes the protocol implementation and access password unchanged to BaseATOLMoneyBoxDriver and
 * adds no behavior of its own.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.ATOL
{
  public class ATOL77FMoneyBoxDriver : BaseATOLMoneyBoxDriver
  {
    public ATOL77FMoneyBoxDriver(ATOLProtocolImplementationV2 protocolImplementation, int accessPassword)
      : base(protocolImplementation, accessPassword)
    {
    }
  }
}
