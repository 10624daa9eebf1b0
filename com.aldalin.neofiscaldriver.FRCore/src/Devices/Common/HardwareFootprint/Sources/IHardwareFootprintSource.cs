/*
 * Contract for a source that returns a footprint string, given a boolean save-in-file flag.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources
{
    public interface IHardwareFootprintSource
    {
        string Get(bool saveInFile);
    }
}
