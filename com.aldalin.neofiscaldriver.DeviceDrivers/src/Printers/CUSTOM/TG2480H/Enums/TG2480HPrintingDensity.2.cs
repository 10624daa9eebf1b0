/*
 * Nine printing density steps from 48 to 56; ZERO sits at 52, the middle step.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HPrintingDensity : byte {
        MINUS_50 = 48,
        MINUS_37 = 49,
        MINUS_25 = 50,
        MINUS_12 = 51,
        ZERO     = 52,
        PLUS_12  = 53,
        PLUS_25  = 54,
        PLUS_37  = 55,
        PLUS_50  = 56
    }
}
