/*
 * Printer font selection codes: font A is 0, font B is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums {
    public enum BixolonSRP350IIIFont {
        A = 0,
        B = 1,
    }
}
