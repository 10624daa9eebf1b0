namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Версия QR-кода (ESC Z m)
    /// </summary>
    public enum SenorGTP180QRCodeSymbolVersion
    {
        Auto = 0
    }
}
