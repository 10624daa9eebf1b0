/*
 * Holds eight independent boolean flags, each false until set; no code here fills or cross-checks
 * them, so contradictory combinations can be represented.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class PermanentKKTStatus
    {
        public bool Аппаратная_ошибка { get; set; }
        public bool Контрольная_память_в_норме { get; set; }
        public bool Фискальный_накопитель_в_норме { get; set; }
        public bool ККТ_зарегистрирована { get; set; }
        public bool Фискальный_накопитель_близок_к_концу { get; set; }
        public bool Фискальный_накопитель_исчерпан { get; set; }
        public bool Количество_перерегистраций_исчерпано { get; set; }
        public bool ККТ_присвоен_заводской_номер { get; set; }
    }
}
