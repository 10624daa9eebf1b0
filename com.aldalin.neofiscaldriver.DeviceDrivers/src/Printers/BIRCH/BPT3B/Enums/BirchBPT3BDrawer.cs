/*
 * Drawer selection numbered from zero: DrawerOne is 0, DrawerTwo is 1.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums
{
    public enum BirchBPT3BDrawer
    {
        DrawerOne = 0,
        DrawerTwo = 1
    }
}
