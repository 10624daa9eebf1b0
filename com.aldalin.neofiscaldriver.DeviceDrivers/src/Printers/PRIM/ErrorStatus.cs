namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class ErrorStatus
	{
		// 01 – Не используется.
		public bool Не_используется_BIT0 { get; set; }
		// 02 – Не используется.
		public bool Не_используется_BIT1 { get; set; }
		// 03 – Механическое повреждение печатающего механизма.
		public bool Механическое_повреждение { get; set; }
		// 04 – Повреждение (слипание) ножа контрольной ленты.
		public bool Повреждение_ножа { get; set; }
		// 05 – Не используется.
		public bool Не_используется_BIT4 { get; set; }
		// 06 – Невосстановимая ошибка, свидетельствующая о повреждении микросхемы.
		public bool Невосстановимая_ошибка { get; set; }
		// 07 – Температура печатающей головки в пределах нормы.
		public bool Температура_печатающей_головки_в_норме { get; set; }
		// 08 – Не используется.
		public bool Не_используется_BIT7 { get; set; }
	}
}
