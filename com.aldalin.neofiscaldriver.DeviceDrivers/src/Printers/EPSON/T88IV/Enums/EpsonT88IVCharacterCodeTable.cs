/*
 * Character code table choices: 0 to 5, 16 to 19, and Space_Page at 255; no two members share a
 * value.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums
{
    public enum EpsonT88IVCharacterCodeTable
    {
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

        /// <summary>
        /// Windows
        /// </summary>
        WPC1252 = 16,

        Codepage_PC866 = 17,

        Codepage_PC852 = 18,

        Codepage_PC858 = 19,
        
        /// <summary>
        /// 255 is the largest byte value, well past the other tables at 19 and below.
        /// </summary>
        Space_Page = 255
    }
}
