/*
 * Bit image modes: the 8-dot modes are 0 and 1, the 24-dot modes 32 and 33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    public enum PIRITBitImageMode
    {
        SingleDensity8Dot = 0,
        DoubleDensity8Dot = 1,
        SingleDensity24Dot = 32,
        DoubleDensity24Dot = 33
    }
}
