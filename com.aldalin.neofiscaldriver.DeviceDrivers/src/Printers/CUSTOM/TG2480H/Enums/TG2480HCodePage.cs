/*
 * Printer code table numbers sent by SelectCharacterCodeTable. TG2480HCodePageHelper maps each
 * value to the .NET code page used to encode buffered text.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HCodePage : byte
    {
        USA = 0x00,       // CP437
        Multilingual = 0x02,// CP850
        Portuguese = 0x03,  // CP860
        CanadianFrench = 0x04,      // CP863
        Nordic = 0x05,      // CP865
        Cyrillic = 0x11,    // CP866
        VietnameseStandardCode = 0x1E,  // CP1258
        WesternEuropean = 0xFD,    // CP858 
        /// <summary>
        /// The helper maps this value to 65001, the .NET code page number for UTF-8.
        /// </summary>
        UDP = 0xFE
    }
}
