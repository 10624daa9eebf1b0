using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    /// <summary>
    /// Doesn't works on TG2480HUSB.
    /// </summary>
    [Flags]
    public enum TG2480HPrintMode
    {
        Default = 0x00,
        Font9x17 = 0x01, // not works
        Emphazies = 0x08,
        DoubleHeight = 0x10, // not works
        DoubleWidth = 0x20, // not works
        DoubleStrikePrinting = 0x40, // not works
        Underline = 0x80
    }
}
