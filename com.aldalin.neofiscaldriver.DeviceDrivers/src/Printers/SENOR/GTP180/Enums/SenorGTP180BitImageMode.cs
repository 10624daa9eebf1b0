/*
 * Bit image modes; DoubleDensity24Dot is an alias of Mode33, so both names hold 33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Режим битового изображения (ESC *)
    /// </summary>
    public enum SenorGTP180BitImageMode
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode32 = 32,
        Mode33 = 33,
        DoubleDensity24Dot = Mode33
    }
}
