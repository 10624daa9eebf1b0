/*
 * Settings read once by the PIRIT adapter constructor, with FontNumber optional and limited to 1
 * to 4.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT
{
    public class PIRITPrinterAdapterConfiguration
    {
        public PIRITDeviceDriverWrapper DeviceDriver { get; set; }
        public bool Use80mmPaper { get; set; }
        public byte? FontNumber { get; set; }
        public byte LineSpacing { get; set; }
    }
}
