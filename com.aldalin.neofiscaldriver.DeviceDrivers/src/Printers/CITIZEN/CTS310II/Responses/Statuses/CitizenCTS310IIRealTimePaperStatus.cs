/*
 * Single paper flag, read by the adapter's PaperOut and PaperNearEnd.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses
{
    public class CitizenCTS310IIRealTimePaperStatus
    {
        public bool PaperOut { get; set; }
    }
}
