/*
 * Holds sixteen boolean document options, one per bit 0 to 15 as their names mark. Seven are named
 * printing or session options; bit 3 and bits 8 to 15 are reserved entries. The class is plain
 * data with settable properties and no behaviour, so each flag's meaning rests only on its name
 * and position.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class DocumentParameters_1
    {
        public bool Не_печатать_окончание_документа { get; set; }
        public bool Не_вставлять_пустую_строку_между_приходами { get; set; }
        public bool Не_печатать_нулевые_счетчики_в_отчетах { get; set; }
        public bool Заразервировано_BIT3 { get; set; }
        public bool Печатать_заголовок_перед_документом { get; set; }
        public bool Не_печатать_информацию_о_ресурсах { get; set; }
        public bool Не_печатать_единичное_количество { get; set; }
        public bool Не_требуется_команда_Начало_сеанса { get; set; }
        public bool Зарезервировано_BIT8 { get; set; }
        public bool Зарезервировано_BIT9 { get; set; }
        public bool Зарезервировано_BIT10 { get; set; }
        public bool Зарезервировано_BIT11 { get; set; }
        public bool Зарезервировано_BIT12 { get; set; }
        public bool Зарезервировано_BIT13 { get; set; }
        public bool Зарезервировано_BIT14 { get; set; }
        public bool Зарезервировано_BIT15 { get; set; }
    }
}
