/*
 * Groups six named FPG1000FKZSetting entries, obtaining each through the base class's
 * GetOrAddSetting in the constructor and exposing it as a read-only property. The properties hold
 * the setting objects themselves, so callers read or assign Value on them rather than replacing
 * the objects.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings {
  public class FPG1000FKZOfdSettings: FPG1000FKZBaseSettings {
    public FPG1000FKZSetting DtServerAddress { get; private set; }
    public FPG1000FKZSetting DtServerPort { get; private set; }
    public FPG1000FKZSetting DtSystemID { get; private set; }
    public FPG1000FKZSetting DtRegNumber { get; private set; }
    public FPG1000FKZSetting DtToken { get; private set; }
    public FPG1000FKZSetting DtReqCounter { get; private set; }
    public FPG1000FKZOfdSettings() {
      DtServerAddress = GetOrAddSetting("DtServerAddress");
      DtServerPort = GetOrAddSetting("DtServerPort");
      DtSystemID = GetOrAddSetting("DtSystemID");
      DtRegNumber = GetOrAddSetting("DtRegNumber");
      DtToken = GetOrAddSetting("DtToken");
      DtReqCounter = GetOrAddSetting("DtReqCounter");
    }
  }
}
