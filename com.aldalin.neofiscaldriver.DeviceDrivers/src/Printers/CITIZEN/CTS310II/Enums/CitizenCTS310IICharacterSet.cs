/*
 * International character set choices numbered consecutively from 0 (USA) to 16 (Vietnam), with no
 * gaps.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IICharacterSet
    {
        USA = 0,
        France = 1,
        Germany = 2,
        UK = 3,
        DenmarkI = 4,
        Sweden = 5,
        Italy = 6,
        SpainI = 7,
        Japan = 8,
        Norway = 9,
        DenmarkII = 10,
        SpainII = 11,
        LatinAmerica = 12,
        Korea = 13,
        Croatia = 14,
        China = 15,
        Vietnam = 16
    }
}
