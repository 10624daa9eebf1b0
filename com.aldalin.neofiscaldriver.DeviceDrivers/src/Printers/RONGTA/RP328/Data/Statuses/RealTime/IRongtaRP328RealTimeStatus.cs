namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    /// <summary>
    /// Status of Rongta RP328 printer (realtime)
    /// </summary>
    public interface IRongtaRP328RealTimeStatus {
    }
}
