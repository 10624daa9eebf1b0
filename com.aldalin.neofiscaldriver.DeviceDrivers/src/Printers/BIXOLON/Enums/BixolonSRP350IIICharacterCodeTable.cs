/*
 * Character code table choices numbered 0 to 5 and 16 to 47 with gaps; no two members share a
 * value, so look values up rather than counting.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums
{
    public enum BixolonSRP350IIICharacterCodeTable
    {
        CP437 = 0,

        Katakana = 1,
        
        CP850 = 2,

        /// <summary>
        /// Португалия
        /// </summary>
        CP860 = 3,

        /// <summary>
        /// Канада
        /// </summary>
        CP863 = 4,

        CP865 = 5,

        /// <summary>
        /// Windows
        /// </summary>
        WCP1252 = 16,

        CP866 = 17,

        CP852 = 18,

        CP858 = 19,

        /// <summary>
        /// Value 20 is skipped, so CP862 follows CP858 at 21.
        /// </summary>
        CP862 = 21,

        CP864 = 22,

        Thai42 = 23,

        WCP1253 = 24,

        WCP1254 = 25,

        WCP1257 = 26,

        Farsi = 27,

        WCP1251 = 28,

        CP737 = 29,

        CP775 = 30,

        Thai14 = 31,

        /// <summary>
        /// Value 32 is skipped before CP155.
        /// </summary>
        CP155 = 33,

        Thai11 = 34,

        Thai18 = 35,

        CP855 = 36,

        CP857 = 37,

        CP928 = 38,

        Thai16 = 39,

        CP1256 = 40,

        CP1258 = 41,

        Khmer = 42,

        /// <summary>
        /// CP1250 jumps to 47 after Khmer at 42.
        /// </summary>
        CP1250 = 47
    }
}
