/*
 * Byte-backed barcode codes in two numberings, V1 from 0 and V2 from 0x41, both ending with
 * PDF417.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    public enum PIRITBarcodeV1Type : byte
    {
        UPC_A = 0,
        UPC_E = 1,
        JAN13_EAN13 = 2,
        JAN8_EAN8 = 3,
        CODE39 = 4,
        ITF = 5,
        CODABAR = 6,
        PDF417 = 10,
    }
}

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    /// <summary>
    /// V2 has no CODE93 or CODE128; PDF417 at 0x4B is its V1 value 10 plus 0x41.
    /// </summary>
    public enum PIRITBarcodeV2Type : byte
    {
        UPC_A = 0x41,
        UPC_E = 0x42,
        JAN13_EAN13 = 0x43,
        JAN8_EAN8 = 0x44,
        CODE39 = 0x45,
        ITF = 0x46,
        CODABAR = 0x47,
        PDF417 = 0x4B
    }
}
