/*
 * QR error correction levels L, M, Q and H, stored as codes 0x30 to 0x33.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IIQRCodeErrorCorrectionLevel
    {
        L = 0x30,
        M = 0x31,
        Q = 0x32,
        H = 0x33
    }
}
