using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Encodings
{
    /// <summary>
    /// Кодовая таблица ККМ АТОЛ для записи (та же, что у АУРА-ФР-01)
    /// </summary>
    public class ATOLWriteEncoding : AURAFR01WriteEncoding
    {
    }
}
