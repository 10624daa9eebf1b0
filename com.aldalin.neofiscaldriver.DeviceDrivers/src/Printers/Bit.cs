/*
 * Single-bit byte masks for bits 0 to 7, e.g. _3 is 0x08, which is 1 shifted left 3.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers {
    public enum Bit : byte {
        _0 = 0x01,

        _1 = 0x02,

        _2 = 0x04,

        _3 = 0x08,

        _4 = 0x10,

        _5 = 0x20,

        _6 = 0x40,

        _7 = 0x80
    }
}
