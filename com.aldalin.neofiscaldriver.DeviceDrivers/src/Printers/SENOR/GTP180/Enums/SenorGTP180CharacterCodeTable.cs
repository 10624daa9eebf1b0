namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Кодовая таблица (ESC t)
    /// </summary>
    public enum SenorGTP180CharacterCodeTable
    {
        WCP1251 = 46
    }
}
