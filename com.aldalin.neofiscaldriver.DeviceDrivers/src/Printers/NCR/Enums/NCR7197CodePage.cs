/*
 * Code page choices numbered 0 to 9 consecutively, then 20 to 22 for Katakana, Thailand and
 * Arabic.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums
{
    public enum NCR7197CodePage
    {
        /// <summary>
        /// U.S. English
        /// </summary>
        USEnglish = 0,

        /// <summary>
        /// Multilingual
        /// </summary>
        Multilingual = 1,

        Slavic = 2,

        Portuguese = 3,

        FrenchCanadian = 4,

        Nordic = 5,

        MultilingualWithEuroSymbol = 6,

        Cyrillic = 7,

        WindowsLatinI = 8,

        Hebrew = 9,

        /// <summary>
        /// Values 10 to 19 are unused, so Katakana starts at 20.
        /// </summary>
        Katakana = 20,

        Thailand = 21,

        Arabic = 22
    }
}
