/*
 * Character height multipliers stored one less than named, so TwoTimes is 1 and EightTimes is 7.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums {
    public enum PIRITCharHeight {
        Normal = 0,
        TwoTimes = 1,
        ThreeTimes = 2,
        FourTimes = 3,
        FiveTimes = 4,
        SixTimes = 5,
        SevenTimes = 6,
        EightTimes = 7
    }
}
