/*
 * Raster image modes 0 to 3: normal, double width, double height and quadruple size.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV.Enums
{
    public enum EpsonT88IVRasterBitImageMode
    {
        Normal = 0,

        DoubleWidth = 1,

        DoubleHeight = 2,

        QuadrupleSize = 3
    }
}
