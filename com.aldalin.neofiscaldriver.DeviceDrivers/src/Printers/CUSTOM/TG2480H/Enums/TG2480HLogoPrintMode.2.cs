/*
 * Logo print scaling codes 0 to 3; 3 combines double width and double height.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HLogoPrintMode {
        Normal                = 0,
        DoubleWidth           = 1,
        DoubleHeight          = 2,
        DoubleWidthAndHeight  = 3
    }

}
