/*
 * Alignment values, passed unchanged as the argument of the driver's SelectJustification.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HJustification : byte
    {
        LeftJustification = 0,
        CenterJustification = 1,
        RightJustification = 2
    }
}
