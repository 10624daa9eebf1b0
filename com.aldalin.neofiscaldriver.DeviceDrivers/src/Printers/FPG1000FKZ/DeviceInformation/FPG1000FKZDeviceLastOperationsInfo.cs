/*
 * Copies the first six entries of a string array, by position, into read-only string properties
 * without parsing; the constructor throws IndexOutOfRangeException when fewer than six entries are
 * given and ignores any extras.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.DeviceInformation {
  public class FPG1000FKZDeviceLastOperationsInfo {
    public string RecSales { get; private set; }
    public string DateSales { get; private set; }
    public string RecReturns { get; private set; }
    public string DateReturns { get; private set; }
    public string Znumber { get; private set; }
    public string Zdate { get; private set; }
    public FPG1000FKZDeviceLastOperationsInfo(string[] parameters) {
      RecSales = parameters[0];
      DateSales = parameters[1];
      RecReturns = parameters[2];
      DateReturns = parameters[3];
      Znumber = parameters[4];
      Zdate = parameters[5];
    }
  }
}
