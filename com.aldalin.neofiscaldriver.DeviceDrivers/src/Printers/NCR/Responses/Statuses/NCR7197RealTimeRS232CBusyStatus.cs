/*
 * Four real-time flags: cover open, feed button pressed, paper condition and error condition.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses
{
	public class NCR7197RealTimeRS232CBusyStatus
	{
		public bool CoverOpen { get; set; }
		public bool FeedButtonPressed { get; set; }
		public bool PaperCondition { get; set; }
		public bool ErrorCondition { get; set; }
	}
}
