/*
 * Character pitch choices: standard is 0, compressed is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    public enum NCR7197Pitch {
        Standard = 0,
        Compressed = 1
    }
}
