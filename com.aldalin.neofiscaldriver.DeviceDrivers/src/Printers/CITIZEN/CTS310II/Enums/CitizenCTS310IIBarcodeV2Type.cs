/*
 * Barcode symbology codes starting at 0x41, extended with four GS1 DataBar kinds at 0x4B to 0x4E.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IIBarcodeV2Type
    {
        UPC_A = 0x41,
        UPC_E = 0x42,
        JAN13_EAN13 = 0x43,
        JAN8_EAN8 = 0x44,
        CODE39 = 0x45,
        ITF = 0x46,
        CODABAR = 0x47,
        CODE93 = 0x48,
        CODE128 = 0x49,
        /// <summary>
        /// 0x4A is skipped between CODE128 and the first GS1 DataBar member.
        /// </summary>
        GS1_DataBar_Mnidirectional = 0x4B,
        GS1_DataBar_Truncated = 0x4C,
        GS1_DataBar_Limited = 0x4D,
        GS1_DataBar_Expanded = 0x4E
    }
}
