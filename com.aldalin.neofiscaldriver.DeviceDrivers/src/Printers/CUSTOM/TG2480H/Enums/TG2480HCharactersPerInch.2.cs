/*
 * Two characters-per-inch choices stored as the characters '0' and '1'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HCharactersPerInch {
        Less = '0',
        More = '1'
    }
}
