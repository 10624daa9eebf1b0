/*
 * Character pitch values, sent unchanged as the argument of the driver's SelectCpiMode.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HCharactersPerInch : byte
    {
        Cpi12x24 = 0,
        Cpi15x24 = 1,
        Cpi10x24 = 2
    }
}
