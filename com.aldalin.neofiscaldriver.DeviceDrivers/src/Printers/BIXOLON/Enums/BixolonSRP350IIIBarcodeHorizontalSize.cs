namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums {
    public enum BixolonSRP350IIIBarcodeHorizontalSize : byte {
        /// <summary>
        /// 2 точки
        /// </summary>
        Size2 = 2,

        /// <summary>
        /// 3 точки
        /// </summary>
        Size3 = 3,

        /// <summary>
        /// 4 точки
        /// </summary>
        Size4 = 4,

        /// <summary>
        /// 5 точек
        /// </summary>
        Size5 = 5,

        /// <summary>
        /// 6 точек
        /// </summary>
        Size6 = 6
    }
}
