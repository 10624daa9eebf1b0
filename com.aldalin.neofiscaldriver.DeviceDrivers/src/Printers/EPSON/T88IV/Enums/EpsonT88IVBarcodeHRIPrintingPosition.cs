namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums {
    public enum EpsonT88IVBarcodeHRIPrintingPosition : byte {
        /// <summary>
        /// Нет печати
        /// </summary>
        None = 0,

        /// <summary>
        /// Печатать значение штрихкода над ним
        /// </summary>
        Above = 1,


        /// <summary>
        /// Печатать значение штрихкода под ним
        /// </summary>
        Below = 2,

        /// <summary>
        /// Печатать значение штрихкода над ним и под ним 
        /// </summary>
        Both = 3
    }
}
