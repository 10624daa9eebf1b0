/*
 * QR error correction levels L, M, Q and H as codes 0x30 to 0x33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums
{
    public enum EpsonT88IVQRCodeErrorCorrectionLevel
    {
        L = 0x30,
        M = 0x31,
        Q = 0x32,
        H = 0x33
    }
}
