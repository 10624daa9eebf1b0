namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Тип 2D-штрихкода (GS Z)
    /// </summary>
    public enum SenorGTP1802DBarcodeType
    {
        QRCode = 2
    }
}
