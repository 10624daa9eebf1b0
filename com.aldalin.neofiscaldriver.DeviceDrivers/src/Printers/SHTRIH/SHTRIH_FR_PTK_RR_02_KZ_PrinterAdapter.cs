using System;


namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH {
  /// <summary>
  /// Adapts the shared SHTRIH printer adapter to this model with its own table field positions,
  /// built-in font metrics and a six-line feed before cutting.
  /// </summary>
  public class SHTRIH_FR_PTK_RR_02_KZ_PrinterAdapter: SHTRIHPrinterAdapter {
    public override bool DisableBeepOnError {
      get {
        // Field 28 of table 1, row 1 holds the setting; a first byte of 1 reads as true, any other
        // value as false.
        var tableRow = DeviceDriver.ReadTableValue(1, 1, 28);
        var result = tableRow[0] == 1;
        return result;
      }
      set {
        DeviceDriver.WriteTableValue((byte)1, (ushort)1, (byte)28, new[] { value ? (byte)1 : (byte)0 });
      }
    }
    public SHTRIH_FR_PTK_RR_02_KZ_PrinterAdapter(SHTRIHDeviceDriver deviceDriver)
      : base(deviceDriver) {
      // Writes 0 to table 1, row 1, field 21 on every construction.
      DeviceDriver.WriteTableValue(1, 1, 21, new byte[] { 0 });
    }
    protected override IFontSettings ReadFontSettings_Default(byte fontNumber) {
      switch(fontNumber) {
        case 1:
          return new FontSettings(576, 12, 41);
        case 2:
          return new FontSettings(576, 24, 77);
        case 3:
          return new FontSettings(576, 12, 29);
        case 4:
          return new FontSettings(576, 24, 41);
        case 5:
          return new FontSettings(570, 10, 26);
        case 6:
          return new FontSettings(576, 12, 41);
        case 7:
          return new FontSettings(576, 12, 41);
        default:
          // Font numbers outside 1 to 7 throw NotSupportedException.
          throw new NotSupportedException();
      }
    }
    protected override void MakeFeedBeforeCut() {
      FeedNPrintLines(6);
    }
  }
}
