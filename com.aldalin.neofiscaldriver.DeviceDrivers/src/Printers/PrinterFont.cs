/*
 * Font choices passed to IPrinterAdapter printing and font settings calls, numbered 0 to 10 (0xA)
 * without gaps.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers {
    public enum PrinterFont {
        DEFAULT = 0x0,

        NORMAL = 0x1,

        TOTAL = 0x2,

        BOLD = 0x3,

        SHTRIH_1 = 0x4,

        SHTRIH_2 = 0x5,

        SHTRIH_3 = 0x6,

        SHTRIH_4 = 0x7,

        SHTRIH_5 = 0x8,

        SHTRIH_6 = 0x9,

        SHTRIH_7 = 0xA
    }
}
