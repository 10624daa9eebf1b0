/*
 * Status query kinds numbered 1 to 4; kind 2 is the RS-232C busy status.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Enums
{
    public enum PIRITStatusType
    {
        PrinterStatus    = 1,
        RS232CBusyStatus = 2,
        ErrorStatus      = 3,
        PaperStatus      = 4
    }
}
