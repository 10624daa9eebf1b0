/*
 * Font choices A, B and C, numbered 0 to 2.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums {
    public enum CitizenCTS310IIFont
    {
        A = 0,
        B = 1,
        C = 2,
    }
}
