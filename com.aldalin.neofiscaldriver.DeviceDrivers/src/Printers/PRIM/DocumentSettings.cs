/*
 * Carries two document-parameter sets and a ushort value, as a ResponseResult subtype.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class DocumentSettings : ResponseResult
	{
		public DocumentParameters_1 Параметр_1 { get; set; }

		public DocumentParameters_2 Параметр_2 { get; set; }

		public ushort Межстрочный_интервал { get; set; }
	}
}
