namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HBitImageMode : byte
    {
        EightDotSingleDensity = 0x00,
        EightDotDoubleDensity = 0x01,
        TwentyFourDotSingleDensity = 0x20,
        TwentyFourDotDoubleDensity = 0x21
    }
}
