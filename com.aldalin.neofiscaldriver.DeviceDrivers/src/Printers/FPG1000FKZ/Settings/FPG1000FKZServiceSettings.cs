/*
 * Obtains three named setting entries through the base class's GetOrAddSetting at construction and
 * exposes each object as a read-only property whose Value callers may change.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings {
  public class FPG1000FKZServiceSettings: FPG1000FKZBaseSettings {
    public FPG1000FKZSetting ServPasw { get; private set; }
    public FPG1000FKZSetting ServMessage { get; private set; }
    public FPG1000FKZSetting ServiceBlockDate { get; private set; }
    public FPG1000FKZServiceSettings() {
      ServPasw = GetOrAddSetting("ServPasw");
      ServMessage = GetOrAddSetting("ServMessage");
      ServiceBlockDate = GetOrAddSetting("ServiceBlockDate");
    }
  }
}
