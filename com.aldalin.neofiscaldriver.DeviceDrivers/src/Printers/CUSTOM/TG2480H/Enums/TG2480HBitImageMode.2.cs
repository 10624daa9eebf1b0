/*
 * Bit image modes: the 8-dot modes are 0 and 1, the 24-dot modes 32 and 33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HBitImageMode {
        SingleDensity8Dot  = 0,
        DoubleDensity8Dot  = 1,
        SingleDensity24Dot = 32,
        DoubleDensity24Dot = 33
    }
}
