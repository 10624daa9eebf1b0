/*
 * Bit-image modes for the driver's SelectBitImageMode, which sends one data byte per column for
 * the 8-dot modes and three for the 24-dot modes. The second group of names are aliases with the
 * same byte values.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HBitImageMode : byte
    {
        EightDotSingleDensity = 0x00,
        EightDotDoubleDensity = 0x01,
        TwentyFourDotSingleDensity = 0x20,
        TwentyFourDotDoubleDensity = 0x21,

        // имена из TG2480HBitImageMode.2.cs
        SingleDensity8Dot = EightDotSingleDensity,
        DoubleDensity8Dot = EightDotDoubleDensity,
        SingleDensity24Dot = TwentyFourDotSingleDensity,
        DoubleDensity24Dot = TwentyFourDotDoubleDensity
    }
}
