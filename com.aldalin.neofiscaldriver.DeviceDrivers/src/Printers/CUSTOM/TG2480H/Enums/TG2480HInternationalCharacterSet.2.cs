/*
 * International character set choices numbered consecutively from 0 (USA) to 10 (Denmark_II), with
 * no gaps.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HInternationalCharacterSet {
        USA            = 0,
        France         = 1,
        Germany        = 2,
        UnitedKingdom  = 3,
        Denmark_I      = 4,
        Sweden         = 5,
        Italy          = 6,
        Spain_I        = 7,
        Japan          = 8,
        Norway         = 9,
        Denmark_II     = 10
    }
}
