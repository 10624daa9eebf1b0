/*
 * Ticket settings group that registers PrintColumns and CondensedPrint, both without an index, so
 * enumerating a new instance yields these two in that order.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings
{
    public class FPG1000FKZTicketSettings : FPG1000FKZBaseSettings
    {
        public FPG1000FKZSetting PrintColumns { get; private set; }
        public FPG1000FKZSetting CondensedPrint { get; private set; }

        public FPG1000FKZTicketSettings()
        {
            PrintColumns = GetOrAddSetting("PrintColumns");
            CondensedPrint = GetOrAddSetting("CondensedPrint");
        }
    }
}
