using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    /// <summary>
    /// Шрифты эмулируемого ФР: номер шрифта команды ФР (1..7) соответствует шрифту принтера
    /// </summary>
    public class EmulatorFontsManager
    {
        private static readonly PrinterFont[] Fonts =
        {
            PrinterFont.SHTRIH_1, PrinterFont.SHTRIH_2, PrinterFont.SHTRIH_3, PrinterFont.SHTRIH_4,
            PrinterFont.SHTRIH_5, PrinterFont.SHTRIH_6, PrinterFont.SHTRIH_7
        };

        public EmulatorType EmulatorType { get; private set; }

        public EmulatorFontsManager(EmulatorType emulatorType)
        {
            EmulatorType = emulatorType;
        }

        /// <summary>
        /// Шрифт принтера для номера шрифта ФР; неизвестный номер - обычный шрифт
        /// </summary>
        public PrinterFont GetFont(byte fontNumber)
        {
            return fontNumber >= 1 && fontNumber <= Fonts.Length ? Fonts[fontNumber - 1] : PrinterFont.NORMAL;
        }
    }
}
