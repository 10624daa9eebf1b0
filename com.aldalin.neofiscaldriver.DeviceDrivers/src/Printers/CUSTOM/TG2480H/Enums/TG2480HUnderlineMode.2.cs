/*
 * Underline choices stored as the characters '0', '1' and '2'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HUnderlineMode {
        TurnOff       = '0',
        TurnOn1DotThick = '1',
        TurnOn2DotThick = '2',
    }
}
