/*
 * Text justification codes 0 to 2 for left, center and right, int-backed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums
{
    public enum BixolonSRP350IIIJustification : int
    {
        LeftAligned = 0,

        CenterAligned = 1,
        RightAligned = 2
    }
}
