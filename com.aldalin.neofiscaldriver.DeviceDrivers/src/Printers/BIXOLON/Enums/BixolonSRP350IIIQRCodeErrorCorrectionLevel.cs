/*
 * QR error correction levels L, M, Q and H as codes 0x30 to 0x33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums
{
    public enum BixolonSRP350IIIQRCodeErrorCorrectionLevel
    {
        L = 0x30,
        M = 0x31,
        Q = 0x32,
        H = 0x33
    }
}
