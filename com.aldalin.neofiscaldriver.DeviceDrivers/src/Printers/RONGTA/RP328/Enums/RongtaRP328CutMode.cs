namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Режим обрезки (GS V)
    /// </summary>
    public enum RongtaRP328CutMode {
        PartialCut = 1,
        FeedAndPartialCut = 66
    }
}
