/*
 * Code page choices with sparse values: 0, then 2 to 5, then 17 to 19, and UDP at 255.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HCodePage {
        USA                      = 0,
        Multilingual             = 2,
        Portuguese               = 3,
        CanadianFrench           = 4,
        Nordic                   = 5,
        /// <summary>
        /// Cyrillic is 17, right after the gap from 6 to 16.
        /// </summary>
        Cyrillic                 = 17,
        VietnameseStandardCode   = 18,
        WesternEuropean          = 19,
        UDP                      = 255
    }
}
