/*
 * Interface for reading a range of lines from device graphic memory and loading one line of dots.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    /// <summary>
    /// Графическая память устройства
    /// </summary>
    public interface IGraphicStorageDrvier
    {
        IGraphic Get(int startLine, int endLine);

        void Load(int lineNumber, byte[] graphicData);
    }
}
