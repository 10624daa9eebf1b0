/*
 * Printer font selection codes: font A is 0, font B is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums {
    public enum EpsonT88IVFont {
        A = 0,
        B = 1,
    }
}
