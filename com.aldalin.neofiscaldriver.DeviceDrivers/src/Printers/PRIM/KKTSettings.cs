namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class KKTSettings : ResponseResult
	{
		/// <summary>
		/// Версия прошивки
		/// </summary>
		public string Номер_версии { get; set; }
		// 05-06 Скорость обмена
		public PRIM88BauldRate Cкорость { get; set; }
		// 07 Работа по 5-и проводной линии
		public bool Работа_по_5_и_проводной_линии { get; set; }
		public byte[] Зарезервировано_F8 { get; set; }
		public string Зарезервировано_F9 { get; set; }
		// 13 — Дата и время передаются в команде
		public bool Дата_и_время_передаются_в_команде { get; set; }
		// 14 — Короткие ответы
		public bool Короткие_ответы { get; set; }
	}
}
