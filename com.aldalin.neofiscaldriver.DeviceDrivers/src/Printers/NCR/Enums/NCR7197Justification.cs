/*
 * Text justification codes 0 to 2 for left, center and right.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    public enum NCR7197Justification {
        LeftAligned = 0,
        CenterAligned = 1,
        RightAligned = 2
    }
}
