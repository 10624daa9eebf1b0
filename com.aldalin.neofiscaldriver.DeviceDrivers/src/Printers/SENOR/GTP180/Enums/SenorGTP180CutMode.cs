namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Режим обрезки (GS V)
    /// </summary>
    public enum SenorGTP180CutMode
    {
        PartialCut = 1,
        FeedAndPartialCut = 66
    }
}
