namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Тип штрихкода v1.0 (GS k m d1...dk NUL)
    /// </summary>
    public enum SenorGTP180BarcodeV1Type
    {
        JAN13_EAN13 = 2
    }
}
