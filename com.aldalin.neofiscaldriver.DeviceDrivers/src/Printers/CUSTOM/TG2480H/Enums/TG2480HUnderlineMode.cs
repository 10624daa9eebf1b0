/*
 * Underline argument for TurnUnderlineModeOnOff, sent as the raw number 0, 1 or 2.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums
{
    public enum TG2480HUnderlineMode
    {
        Off = 0,
        OnWith1DotThickness = 1,
        OnWith2DotThickness = 2, // not works 
    }
}
