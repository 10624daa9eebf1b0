namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Тип штрих-кода (GS k, формат с завершающим NUL)
    /// </summary>
    public enum RongtaRP328BarcodeV1Type {
        EAN13 = 2
    }
}
