/*
 * Pairs a fixed name and optional byte index with a mutable string Value; Index stays null unless
 * supplied.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings {
  public class FPG1000FKZSetting {
    public string Name { get; private set; }
    public byte? Index { get; private set; }
    public string Value { get; set; }
    public FPG1000FKZSetting(string name, byte? index = null) {
      Name = name;
      Index = index;
    }
  }
}
