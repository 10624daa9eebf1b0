namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Международный набор символов (ESC R)
    /// </summary>
    public enum SenorGTP180CharacterSet
    {
        USA = 0
    }
}
