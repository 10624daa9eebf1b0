/*
 * Character size codes: normal 0, subscript 1, superscript 2.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    public enum NCR7197CharSize {
        Normal = 0,
        Subscript = 1,
        Superscript = 2
    }
}
