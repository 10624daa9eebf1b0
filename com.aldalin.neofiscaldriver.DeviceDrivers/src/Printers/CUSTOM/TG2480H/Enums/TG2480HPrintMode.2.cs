/*
 * Print mode byte built by OR-ing flag values, e.g. font B with underline gives 0x01 | 0x80 =
 * 0x81.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    using System;

    [Flags]
    public enum TG2480HPrintMode : byte {
        /// <summary>
        /// CharacterFontASelected and every NotSelected member are 0, so they add no bits and
        /// HasFlag on them always returns true.
        /// </summary>
        CharacterFontASelected     = 0x00,
        CharacterFontBSelected     = 0x01,
        ExpandedModeNotSelected    = 0x00,
        ExpandedModeSelected       = 0x08,
        DoubleHeightModeNotSelected= 0x00,
        DoubleHeightModeSelected   = 0x10,
        DoubleWidthModeNotSelected = 0x00,
        DoubleWidthModeSelected    = 0x20,
        ItalicModeNotSelected      = 0x00,
        ItalicModeSelected         = 0x40,
        UnderlineModeNotSelected   = 0x00,
        UnderlineModeSelected      = 0x80


    }
}
