namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimePaperStatus
    {
        public bool PaperOut { get; set; }
    }
}
