namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class PeripheralDeviceStatus
	{
		/// <summary>
		/// 01 – Не используется.
		/// </summary>
		public bool Не_используется_BIT0 { get; set; }
		/// <summary>
		/// 02 – Не используется.
		/// </summary>
		public bool Не_используется_BIT1 { get; set; }
		/// <summary>
		/// 03 – Сигнал с денежного ящика.
		/// </summary>
		public bool Сигнал_с_денежного_ящика { get; set; }
		/// <summary>
		/// 04 – Связь с печатающим устройством установлена.
		/// </summary>
		public bool Связь_с_печатающим_устройством_установлена { get; set; }
		/// <summary>
		/// 05 – Не используется.
		/// </summary>
		public bool Не_используется_BIT4 { get; set; }
		/// <summary>
		/// 06 – Не используется.
		/// </summary>
		public bool Не_используется_BIT5 { get; set; }
		/// <summary>
		/// 07 – Не используется.
		/// </summary>
		public bool Не_используется_BIT6 { get; set; }
		/// <summary>
		/// 08 – Не используется.
		/// </summary>
		public bool Не_используется_BIT7 { get; set; }
	}
}
