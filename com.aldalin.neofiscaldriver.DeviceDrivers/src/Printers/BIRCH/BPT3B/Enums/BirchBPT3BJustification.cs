/*
 * Text justification codes 0 to 2 for left, center and right, int-backed.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums
{
    public enum BirchBPT3BJustification : int
    {
        LeftAligned = 0,

        CenterAligned = 1,
        RightAligned = 2
    }
}
