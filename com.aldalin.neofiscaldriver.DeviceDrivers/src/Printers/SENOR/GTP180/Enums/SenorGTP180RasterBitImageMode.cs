namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Режим растрового изображения (GS v 0)
    /// </summary>
    public enum SenorGTP180RasterBitImageMode
    {
        Normal = 0
    }
}
