
/*
 * Holds one PRIM device response: a message code, permanent and current KKT status, the command
 * result and the printing device status.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM {
  public class ResponseResult {
    public byte Код_сообщения { get; set; }
    public PermanentKKTStatus Постоянный_статус_ККТ { get; set; }
    public CurrentKKTStatus Текущий_статус_ККТ { get; set; }
    public CommandResult Результат_выполнения_команды { get; set; }
    public PrintingDeviceStatus Состояние_печатающего_устройства { get; set; }
  }
}
