/*
 * QR code model choices stored as the character codes of '1' and '2'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums
{
    public enum BixolonSRP350IIIQRCodeModel {
        Model1 = '1',        
        Model2 = '2'        
    }
}
