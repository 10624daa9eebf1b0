namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Положение HRI-символов (GS H)
    /// </summary>
    public enum SenorGTP180BarcodeHRIPrintingPosition
    {
        None = 0,
        Below = 2
    }
}
