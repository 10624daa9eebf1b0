/*
 * QR code model choices stored as the character codes of '1' and '2'.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums
{
    public enum CitizenCTS310IIQRCodeModel {
        Model1 = '1',        
        Model2 = '2'        
    }
}
