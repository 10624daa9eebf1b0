namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Выравнивание (ESC a)
    /// </summary>
    public enum SenorGTP180Justification
    {
        LeftAligned = 0,
        CenterAligned = 1
    }
}
