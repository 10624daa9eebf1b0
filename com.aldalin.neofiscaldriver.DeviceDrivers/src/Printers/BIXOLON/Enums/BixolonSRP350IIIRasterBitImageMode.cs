/*
 * Raster image modes 0 to 3: normal, double width, double height and quadruple.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums {
    public enum BixolonSRP350IIIRasterBitImageMode {
        Normal = 0,
        DoubleWidth = 1,
        DoubleHeight = 2,
        Quadruple = 3
    }
}
