namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Международный набор символов (ESC R)
    /// </summary>
    public enum RongtaRP328CharacterSet {
        Default = 0
    }
}
