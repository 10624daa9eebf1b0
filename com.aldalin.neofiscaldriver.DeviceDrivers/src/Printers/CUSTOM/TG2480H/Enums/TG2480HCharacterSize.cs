/*
 * Width or height multiplier from one to eight. The driver packs width into the high nibble and
 * height into the low nibble.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HCharacterSize : byte
    {
        x1 = 0,
        x2 = 1,
        x3 = 2,
        x4 = 3,
        x5 = 4,
        x6 = 5,
        x7 = 6,
        x8 = 7
    }
}
