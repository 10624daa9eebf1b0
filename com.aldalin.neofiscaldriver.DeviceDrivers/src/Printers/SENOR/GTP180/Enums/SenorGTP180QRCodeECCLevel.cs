namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums
{
    /// <summary>
    /// Уровень коррекции ошибок QR-кода (ESC Z n)
    /// </summary>
    public enum SenorGTP180QRCodeECCLevel
    {
        L = 0x4C,
        M = 0x4D,
        Q = 0x51,
        H = 0x48
    }
}
