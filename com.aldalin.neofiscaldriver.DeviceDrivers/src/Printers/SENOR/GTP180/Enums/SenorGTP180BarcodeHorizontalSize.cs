namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Ширина штрихкода (GS w)
    /// </summary>
    public enum SenorGTP180BarcodeHorizontalSize
    {
        Size2 = 2,
        Size3 = 3
    }
}
