/*
 * QR code model choices stored as the character codes of '1' and '2'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums
{
    public enum EpsonT88IVQRCodeModel {
        Model1 = '1',        
        Model2 = '2'        
    }
}
