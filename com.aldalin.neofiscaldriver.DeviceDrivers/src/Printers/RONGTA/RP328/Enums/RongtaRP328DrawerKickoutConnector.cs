namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Разъём денежного ящика (ESC p)
    /// </summary>
    public enum RongtaRP328DrawerKickoutConnector {
        Pin2 = 0,
        Pin5 = 1
    }
}
