using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources
{
    /// <summary>
    /// Источник отпечатка оборудования по типу из настроек (по умолчанию WMI)
    /// </summary>
    public static class HardwareFootprintSourceFactory
    {
        public static IHardwareFootprintSource Create(HardwareFootprintSourceType type)
        {
            if (type == HardwareFootprintSourceType.FILE) return new FileHardwareFootprintSource();

            return new WMIHardwareFootprintSource();
        }
    }
}
