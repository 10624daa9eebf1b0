/*
 * Printer font selection codes: font A is 0, font B is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums {
    public enum BirchBPT3BFont
    {
        A = 0,
        B = 1
    }
}
