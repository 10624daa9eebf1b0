/*
 * Adapts the shared SHTRIH printer adapter to one model by fixing its table field positions,
 * built-in font metrics and paper feed before cutting.
 */
using System;



namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH {
  public class SHTRIH_FR_F_PrinterAdapter: SHTRIHPrinterAdapter {
    public override bool DisableBeepOnError {
      get {
        // Reads table 1, row 1, field 36; only a first byte equal to 1 counts as true.
        var tableRow = DeviceDriver.ReadTableValue(1, 1, 36);
        var result = tableRow[0] == 1;
        return result;
      }
      set {
        DeviceDriver.WriteTableValue((byte)1, (ushort)1, (byte)36, new[] { value ? (byte)1 : (byte)0 });
      }
    }
    public SHTRIH_FR_F_PrinterAdapter(SHTRIHDeviceDriver deviceDriver)
      : base(deviceDriver) {
      // Every construction writes 0 to table 1, row 1, field 25 before the adapter is used.
      DeviceDriver.WriteTableValue(1, 1, 25, new byte[] { 0 });
    }
    protected override IFontSettings ReadFontSettings_Default(byte fontNumber) {
      switch(fontNumber) {
        case 1:
          return new FontSettings(432, 12, 25);
        case 2:
          return new FontSettings(432, 24, 45);
        case 3:
          return new FontSettings(432, 12,12);
        case 4:
          return new FontSettings(432, 24, 25);
        case 5:
          return new FontSettings(400, 10, 19);
        case 6:
          return new FontSettings(432, 12, 25);
        case 7:
          return new FontSettings(432, 12, 25);
        default:
          // Only font numbers 1 to 7 are known; 0 or anything above 7 throws.
          throw new NotSupportedException();
      }
    }
    protected override void MakeFeedBeforeCut() {
      FeedNPrintLines(6);
    }
  }
}
