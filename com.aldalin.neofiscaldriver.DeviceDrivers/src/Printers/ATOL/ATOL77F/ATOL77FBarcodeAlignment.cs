namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F {
    public enum ATOL77FBarcodeAlignment {
        /// <summary>
        /// Слева
        /// </summary>
        Left = 0x01,

        /// <summary>
        /// Центр
        /// </summary>
        Center = 0x02,

        /// <summary>
        /// Справа
        /// </summary>
        Right = 0x03
    }
}
