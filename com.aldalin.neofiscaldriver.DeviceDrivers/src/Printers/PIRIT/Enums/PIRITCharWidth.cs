/*
 * Width multipliers held in the upper nibble as (factor − 1) × 16, so FourTimes is 48.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums {
    public enum PIRITCharWidth {
        Normal = 0,
        TwoTimes = 16,
        ThreeTimes = 32,
        FourTimes = 48,
        FiveTimes = 64,
        SixTimes = 80,
        SevenTimes = 96,
        EightTimes = 112
    }
}
