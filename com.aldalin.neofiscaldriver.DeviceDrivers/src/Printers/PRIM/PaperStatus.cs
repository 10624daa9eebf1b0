namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class PaperStatus
	{
		// 01-03 – Не используется.
		public bool Не_используется_BIT0 { get; set; }
		public bool Не_используется_BIT1 { get; set; }
		public bool Не_используется_BIT2 { get; set; }
		// 04 – Чековая лента или журнал близки к концу.
		public bool Чековая_лента_близка_к_концу { get; set; }
		// 05 – Не используется.
		public bool Не_используется_BIT4 { get; set; }
		// 06 – Не используется.
		public bool Не_используется_BIT5 { get; set; }
		// 07 – Чековая лента или журнал закончились.
		public bool Чековая_лента_закончилась { get; set; }
		// 08 – Не используется.
		public bool Не_используется_BIT7 { get; set; }
	}
}
