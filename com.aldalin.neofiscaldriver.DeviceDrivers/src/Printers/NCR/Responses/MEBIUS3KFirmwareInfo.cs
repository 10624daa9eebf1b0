namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses
{
	public class MEBIUS3KFirmwareInfo
	{
		/// <summary>
		/// Дата создания пакета в формате: DD.MM.YYYY.
		/// </summary>
		public string PackageCreationDate { get; set; }

		/// <summary>
		/// Описание версии.
		/// </summary>
		public string VersionDescription { get; set; }
	}

	public static class MEBIUS3KFirmwareInfoExtensions
	{
		/// <summary>
		/// Описание прошивки в формате: {даты создания пакета} | {описание версии}.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static string Description(this MEBIUS3KFirmwareInfo source)
		{
			return source == null ? null : string.Format("{0} | {1}", source.PackageCreationDate, source.VersionDescription);
		}
	}
}
