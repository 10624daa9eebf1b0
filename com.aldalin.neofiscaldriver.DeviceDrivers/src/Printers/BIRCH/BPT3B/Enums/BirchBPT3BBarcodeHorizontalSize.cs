/*
 * Barcode horizontal sizes; each value equals the number in its name, 2 through 6.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums {
    public enum BirchBPT3BBarcodeHorizontalSize {
        Size2 = 2,

        Size3 = 3,

        Size4 = 4,

        Size5 = 5,

        Size6 = 6
    }
}
