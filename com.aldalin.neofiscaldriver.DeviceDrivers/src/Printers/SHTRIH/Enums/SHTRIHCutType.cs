namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Enums
{
    /// <summary>
    /// Тип отрезки чека (команда 25h)
    /// </summary>
    public enum SHTRIHCutType : byte
    {
        FullCut = 0x00,
        PartialCut = 0x01
    }
}
