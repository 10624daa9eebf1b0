namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    /// <summary>
    /// Режим обрезки
    /// </summary>
    public enum NCR7197CutMode {
        /// <summary>
        /// Полная обрезка
        /// </summary>
        FullCut        = 0x00,

        /// <summary>
        /// Не полная обрезка
        /// </summary>
        PartialCut     = 0x01,

        /// <summary>
        /// Прокрутка и полная обрезка
        /// </summary>
        FeedAndFullCut = 0x41,
        
        /// <summary>
        /// Прокрутка и не полная обрезка
        /// </summary>
        FeedAndPartialCut = 0x42
    }
}
