namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Тип штрихкода v2.0 (GS k m n d1...dn)
    /// </summary>
    public enum SenorGTP180BarcodeV2Type
    {
        JAN13_EAN13 = 67
    }
}
