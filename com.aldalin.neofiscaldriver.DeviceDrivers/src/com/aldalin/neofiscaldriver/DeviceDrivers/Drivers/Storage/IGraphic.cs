using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage
{
    /// <summary>
    /// Графическое изображение: строки точек, по байту на 8 точек
    /// </summary>
    public interface IGraphic : IEnumerable<byte[]>
    {
        byte[] this[int index] { get; }

        int Height { get; }

        IGraphic Normalize(int lineWidth);
    }
}
