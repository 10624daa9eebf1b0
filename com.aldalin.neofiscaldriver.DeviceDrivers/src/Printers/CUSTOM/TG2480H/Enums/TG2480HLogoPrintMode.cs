/*
 * Logo scaling flags. Size2x equals Width2x | Height2x (0x01 | 0x02 = 0x03).
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    [Flags]
    public enum TG2480HLogoPrintMode : byte
    {
        Normal = 0x00,
        Width2x = 0x01,
        Height2x = 0x02,
        Size2x = 0x03
    }
}
