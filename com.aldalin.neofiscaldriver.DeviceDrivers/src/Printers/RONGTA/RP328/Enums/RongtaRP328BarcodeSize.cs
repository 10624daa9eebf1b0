namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Ширина штрих-кода (GS w)
    /// </summary>
    public enum RongtaRP328BarcodeSize {
        Size2 = 2
    }
}
