/*
 * Holds a device status as one PRIM88DocumentState value plus thirteen boolean flags. Two of the
 * flags are reserved entries named after bits 3 and 7; the rest report session, shift, command,
 * buffer and storage conditions. There is no logic, only settable properties.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class CurrentKKTStatus
    {
        public PRIM88DocumentState Cостояние_фискального_документа { get; set; }
        public bool Зарезервировано_BIT3 { get; set; }
        public bool Необходимо_закрыть_смену { get; set; }
        public bool Предыдущая_команда_распознана { get; set; }
        public bool Предыдущая_команда_выполнена { get; set; }
        public bool Зарезервировано_BIT7 { get; set; }
        public bool Сеанс_закрыт { get; set; }
        public bool ККТ_находится_в_технологическом_режиме { get; set; }
        public bool Буфер_документа_близок_к_концу { get; set; }
        public bool Смена_закрыта { get; set; }
        public bool УПД_подключено_к_ККТ { get; set; }
        public bool УПД_работает { get; set; }
        public bool РПКУ_близка_к_заполнению { get; set; }
        public bool РПКУ_переполнена { get; set; }
    }
}
