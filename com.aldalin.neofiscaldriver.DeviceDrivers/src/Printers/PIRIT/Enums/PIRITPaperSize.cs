/*
 * Paper width choice: 80 mm paper is 0, 57 mm paper is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    public enum PIRITPaperSize
    {
        Use80mmPaper = 0,
        Use57mmPaper = 1
    }
}
