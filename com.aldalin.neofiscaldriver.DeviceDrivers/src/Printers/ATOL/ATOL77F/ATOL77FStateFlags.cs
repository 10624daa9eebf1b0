/*
 * Holds six status booleans; ATOL77FDeviceDriver.FetchStateFlags sets every one from bits of two
 * status replies.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F
{
  public class ATOL77FStateFlags
  {
    public bool IsMoneyBoxOpen { get; set; }

    public bool IsPaperOut { get; set; }

    public bool IsCoverOpen { get; set; }

    public bool NoConnection { get; set; }

    public bool KnifeError { get; set; }

    public bool RecoverableError { get; set; }
  }
}
