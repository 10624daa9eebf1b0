namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Режим растрового изображения (GS v 0)
    /// </summary>
    public enum RongtaRP328RasterBitImageMode {
        Normal = 0
    }
}
