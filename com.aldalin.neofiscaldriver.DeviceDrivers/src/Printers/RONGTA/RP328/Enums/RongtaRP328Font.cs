/*
 * Two font choices: Default with value 0 and B with value 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Шрифт
    /// </summary>
    public enum RongtaRP328Font {
        Default = 0,
        B = 1
    }
}
