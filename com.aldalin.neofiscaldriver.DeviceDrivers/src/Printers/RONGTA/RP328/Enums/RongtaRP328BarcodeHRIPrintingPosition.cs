namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Положение текста штрих-кода (GS H)
    /// </summary>
    public enum RongtaRP328BarcodeHRIPrintingPosition {
        Below = 2
    }
}
