namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Enums
{
    /// <summary>
    /// Флаги ленты, на которой производится печать
    /// </summary>
    public enum SHTRIHPrintingStation : byte
    {
        CheckTape = 0x02
    }
}
