/*
 * Holds eight boolean properties for bits 0 to 7. Four are unused placeholders; the rest report
 * recognition, execution, print-device state and printer mode.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class CommandExecutionStatus
    {
        public bool Не_используется_BIT0 { get; set; }
        public bool Не_используется_BIT1 { get; set; }
        public bool Команда_распознана { get; set; }
        public bool Команда_выполняется { get; set; }
        public bool Не_используется_BIT4 { get; set; }
        public bool Состояние_печатающего_устройства_OK { get; set; }
        public bool Работа_в_режиме_принтера { get; set; }
        public bool Не_используется_BIT7 { get; set; }
    }
}
