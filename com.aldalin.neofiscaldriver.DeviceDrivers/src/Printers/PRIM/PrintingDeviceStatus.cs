
/*
 * Groups the five status blocks of a PRIM printing device into one settable container with no
 * logic of its own.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM {
  public class PrintingDeviceStatus {
    public PeripheralDeviceStatus PeripheralDeviceStatus { get; set; }
    public PrinterStatus PrinterStatus { get; set; }
    public ErrorStatus ErrorStatus { get; set; }
    public PaperStatus PaperStatus { get; set; }
    public AdditionalStatus AdditionalStatus { get; set; }
  }
}
