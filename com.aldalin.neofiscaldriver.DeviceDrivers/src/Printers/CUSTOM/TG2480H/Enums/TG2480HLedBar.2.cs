/*
 * LED bar control codes: power off 0, power on 1, automatic mode 2.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HLedBar {
        PowerOff = 0,
        PowerOn = 1,
        ReturnToAutomaticMode = 2
    }
}
