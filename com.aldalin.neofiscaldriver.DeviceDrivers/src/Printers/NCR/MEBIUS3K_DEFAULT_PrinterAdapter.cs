/*
 * Uses the shared MEBIUS3K adapter behaviour unchanged, with no overrides.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    public class MEBIUS3K_DEFAULT_PrinterAdapter : MEBIUS3K_Base_PrinterAdapter
    {
        public MEBIUS3K_DEFAULT_PrinterAdapter(MEBIUS3KDeviceDriver deviceDriver) : base(deviceDriver) { }
    }
}
