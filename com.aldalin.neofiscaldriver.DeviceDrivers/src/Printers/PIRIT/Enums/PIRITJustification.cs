/*
 * Text justification codes 0 to 2 for left, center and right, stored as int.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    /// <summary>
    /// Выравнивание
    /// </summary>
    public enum PIRITJustification : int
    {
        LeftAligned = 0,

        CenterAligned = 1,
        RightAligned = 2
    }
}
