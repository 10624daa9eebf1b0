/*
 * Raster image modes 0 to 3: normal, double width, double height and quadruple size.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums {
    public enum CitizenCTS310IIRasterBitImageMode {
        Normal       = 0,
        DoubleWidth  = 1,
        DoubleHeight = 2,
        QuadrupleSize = 3
    }
}
