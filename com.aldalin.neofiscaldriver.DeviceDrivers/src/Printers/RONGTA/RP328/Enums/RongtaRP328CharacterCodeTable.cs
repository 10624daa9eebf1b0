namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Enums {
    /// <summary>
    /// Кодовая таблица (ESC t)
    /// </summary>
    public enum RongtaRP328CharacterCodeTable {
        Default = 0,
        CP866 = 17,
        WCP1251 = 46,
        Kazakhstan = 59
    }
}
