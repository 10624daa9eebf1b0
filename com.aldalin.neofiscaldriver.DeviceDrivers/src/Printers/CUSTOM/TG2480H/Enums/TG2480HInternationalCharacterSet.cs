/*
 * Character set numbers, sent unchanged by SelectInternationalCharacterSet. The values skip 14, 15
 * and 18, so a byte from a plain running count may match no member.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HInternationalCharacterSet : byte
    {
        USA = 0,
        France = 1,
        Germany = 2,
        UK = 3,
        Denmark1 = 4,
        Sweden = 5,
        Italy = 6,
        Spain1 = 7,
        Japan = 8,
        Norway = 9,
        Denmark2 = 10,
        SpainII = 11,
        LatinAmerica = 12,
        Korea = 13,
        SloveniaCroatia = 16,
        China = 17,
        VietnamaCharacters = 19
    }
}
