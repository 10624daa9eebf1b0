/*
 * Settable holder for an ATOL77F printer adapter's protocol, passwords, paper width flag, optional
 * device settings and barcode font. The nullable byte settings can be left null, which is distinct
 * from zero.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F
{
  public class ATOL77FPrinterAdapterConfiguration
  {
    public ATOLProtocolImplementationV2 ProtocolImplementation { get; set; }

    public int AccessPassword { get; set; }

    public int UserAccessPassword { get; set; }

    public bool Use80mmPaper { get; set; }

    public byte? FontNumber { get; set; }

    public byte? Brightness { get; set; }

    public byte? CharsPerRow { get; set; }

    public byte? LineSpacing { get; set; }

    public byte? LeftPadding { get; set; }

    public string BarcodeFontName { get; set; }

    public float BarcodeFontSize { get; set; }
  }
}
