/*
 * Busy status flags, of which the PIRIT adapter reads only CoverOpen, for PaperFixated.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimeRS232CBusyStatus
    {
        public bool CoverOpen { get; set; }
        public bool PaperCondition { get; set; }
        public bool ErrorCondition { get; set; }
    }
}
