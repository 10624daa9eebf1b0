/*
 * Character code table choices whose values are out of member order and have gaps, so look each
 * value up rather than counting positions; no two members share a value.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IICharacterCodeTable
    {
        Codepage_PC437                          = 0,
        Katakana                                = 1,
        Codepage_PC850                          = 2,
        Codepage_PC860                          = 3,
        Codepage_PC863                          = 4,
        Codepage_PC865                          = 5,
        Codepage_PC852                          = 6,
        Codepage_PC866                          = 7,
        Codepage_PC857                          = 8,
        Windows_Code                            = 9,
        Codepage_PC858                          = 19,
        Thai_Code11_1_Pass                      = 20,
        Thai_Code11_3_Pass                      = 21,
        /// <summary>
        /// Thai_Code18_1_Pass is 25, while Thai_Code18_3_Pass below it is 18, lower than the 19 of
        /// Codepage_PC858.
        /// </summary>
        Thai_Code18_1_Pass                      = 25,
        Thai_Code18_3_Pass                      = 18,
        TCVN_3                                  = 30,
        TCVN_3_Caps                             = 31,
        Codepage_PC864                          = 40,
        /// <summary>
        /// Space_Page uses 255, the largest byte value.
        /// </summary>
        Space_Page                              = 255        
    }
}
