/*
 * Drawer selection numbered from zero: DrawerOne is 0, DrawerTwo is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums {
    public enum NCR7197Drawer {
        DrawerOne = 0,
        DrawerTwo = 1
    }
}
