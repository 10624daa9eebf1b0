/*
 * Implements IMoneyBoxDriver with no effect: opening any drawer number and disposing both do
 * nothing.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes
{
  public class SimpleMoneyBoxDriver : IMoneyBoxDriver, IDisposable
  {
    public void OpenMoneyBox(byte moneyBoxNumber)
    {
    }

    public void Dispose()
    {
    }
  }
}
