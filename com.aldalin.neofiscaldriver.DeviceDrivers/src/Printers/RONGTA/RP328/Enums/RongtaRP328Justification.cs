namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Выравнивание (ESC a)
    /// </summary>
    public enum RongtaRP328Justification {
        Default = 0,
        CenterAligned = 1
    }
}
