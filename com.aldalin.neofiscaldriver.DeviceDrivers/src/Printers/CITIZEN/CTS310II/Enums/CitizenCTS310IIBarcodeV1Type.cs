/*
 * Barcode symbology codes numbered 0 to 6, from UPC_A to CODABAR.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IIBarcodeV1Type
    {
        UPC_A = 0,
        UPC_E = 1,
        JAN13_EAN13 = 2,
        JAN8_EAN8 = 3,
        CODE39 = 4,
        ITF = 5,
        CODABAR = 6
    }
}
