/*
 * Exposes three device options as FPG1000FKZSetting objects, each obtained from the base class's
 * GetOrAddSetting under the key string shown in the constructor.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings
{
    public class FPG1000FKZDeviceSettings : FPG1000FKZBaseSettings
    {
        public FPG1000FKZSetting FpComBaudRate { get; private set; }
        public FPG1000FKZSetting AutoPaperCutting { get; private set; }
        public FPG1000FKZSetting PaperCuttingType { get; private set; }

        public FPG1000FKZDeviceSettings()
        {
            FpComBaudRate = GetOrAddSetting("FpComBaudRate");
            AutoPaperCutting = GetOrAddSetting("AutoPaperCutting");
            PaperCuttingType = GetOrAddSetting("PaperCuttingType");
        }
    }
}
