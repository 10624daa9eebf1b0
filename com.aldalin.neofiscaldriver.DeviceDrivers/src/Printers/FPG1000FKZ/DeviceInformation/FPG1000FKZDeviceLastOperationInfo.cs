/*
 * Copies the first five entries of a string array, by position, into read-only string properties;
 * nothing is parsed or checked, so each value keeps whatever text the caller passed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.DeviceInformation {
  public class FPG1000FKZDeviceLastOperationInfo {
    public string DocNumber { get; private set; }
    public string RecNumber { get; private set; }
    public string Date { get; private set; }
    public string DocType { get; private set; }
    public string Znumber { get; private set; }
    public FPG1000FKZDeviceLastOperationInfo(string[] parameters) {
      DocNumber = parameters[0];
      RecNumber = parameters[1];
      Date = parameters[2];
      DocType = parameters[3];
      Znumber = parameters[4];
    }
  }
}
