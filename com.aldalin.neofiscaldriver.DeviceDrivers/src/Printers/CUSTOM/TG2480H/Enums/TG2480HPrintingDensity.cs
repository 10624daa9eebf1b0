/*
 * Density levels for SetPrintingDensity. Apart from p100D at 0, the byte values run in reverse, so
 * p105D is 7 and p140D is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HPrintingDensity : byte
    {
        p100D = 0, // 50%
        p105D = 7, // 52%
        p110D = 6, // 55%
        p115D = 5, // 57%
        p120D = 4, // 60%
        p125D = 3, // 62%
        p130D = 2, // 65%
        p140D = 1 // 70%
    }
}
