/*
 * Character size multipliers stored one less than named: X1 is 0, X8 is 7.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HCharacterSize {
        X1 = 0,
        X2 = 1,
        X3 = 2,
        X4 = 3,
        X5 = 4,
        X6 = 5,
        X7 = 6,
        X8 = 7

    }
}
