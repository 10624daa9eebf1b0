/*
 * Text justification codes 0 to 2 for left, center and right, stored as int.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums
{
    /// <summary>
    /// Выравнивание
    /// </summary>
    public enum EpsonT88IVJustification : int
    {
        LeftAligned = 0,

        CenterAligned = 1,
        RightAligned = 2
    }
}
