/*
 * Justification codes stored as the characters '0', '1' and '2'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HJustification {
        FlushLeft  = '0',
        Centered   = '1',
        FlushRight = '2'
    }
}
