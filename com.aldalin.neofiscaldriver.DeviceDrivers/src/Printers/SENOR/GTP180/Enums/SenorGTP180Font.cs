/*
 * Two font choices: A with value 0 and B with value 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Шрифт
    /// </summary>
    public enum SenorGTP180Font
    {
        A = 0,
        B = 1
    }
}
