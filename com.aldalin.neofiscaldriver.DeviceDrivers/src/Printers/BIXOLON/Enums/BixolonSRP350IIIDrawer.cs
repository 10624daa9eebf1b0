/*
 * Drawer selection numbered from zero: DrawerOne is 0, DrawerTwo is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums
{
    public enum BixolonSRP350IIIDrawer
    {
        DrawerOne = 0,
        DrawerTwo = 1
    }
}
