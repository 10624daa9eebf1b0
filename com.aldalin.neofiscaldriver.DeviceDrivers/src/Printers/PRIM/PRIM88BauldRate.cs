/*
 * Serial baud rates whose enum values equal the rate itself, from 4800 to 115200.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM {
    public enum PRIM88BauldRate {
        BR4800 = 4800,
        BR9600 = 9600,
        BR19200 = 19200,
        BR38400 = 38400,
        BR57600 = 57600,
        BR115200 = 115200
    }
}
