/*
 * Bit flags for four LED segments, combined with |. All sets the low four bits, 0x01 through 0x08.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    [Flags]
    public enum TG2480HLedBar
    {
        None = 0x00,
        One = 0x01,
        Two = 0x02,
        Three = 0x04,
        Four = 0x08,
        All = 0x0f
    }
}
