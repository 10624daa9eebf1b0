/*
 * Barcode horizontal sizes 1 to 5, byte values equal to their names.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    public enum NCR7197BarcodeHorizontalSize : byte{
        Size1 = 1,

        Size2 = 2,

        Size3 = 3,

        Size4 = 4,

        Size5 = 5
    }
}
