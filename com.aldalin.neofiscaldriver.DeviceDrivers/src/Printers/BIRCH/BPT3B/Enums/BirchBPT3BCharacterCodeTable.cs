/*
 * Character code table choices, numbered 0 to 10 and 16 to 32, with 11 to 15 and 26 unused; no two
 * members share a value.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums {
    public enum BirchBPT3BCharacterCodeTable {
        PC437 = 0,

        Katakana = 1,

        PC850 = 2,

        /// <summary>
        /// Португалия
        /// </summary>
        PC860 = 3,

        /// <summary>
        /// Канада
        /// </summary>
        PC863 = 4,

        PC865 = 5,

        WesternEuropean = 6,

        Greek = 7,

        Hebrew = 8,

        CP755 = 9,

        /// <summary>
        /// Иран
        /// </summary>
        Iran = 10,

        WPC1252 = 16,

        Codepage_PC866 = 17,

        Codepage_PC852 = 18,

        Codepage_PC858 = 19,

        IranII = 20,

        Latvian = 21,

        Arabic = 22,

        PT1511251 = 23,

        PC747 = 24,

        WPC1257 = 25,

        Vietnam = 27,

        PC864 = 28,

        PC1001 = 29,

        Uigur = 30,

        ISO8859_8 = 31,

        WPC1255 = 32,

        /// <summary>
        /// Thai uses byte.MaxValue, 255, so every value in this table fits in one byte.
        /// </summary>
        Thai = byte.MaxValue
    }
}
