/*
 * Data for a Z report, with a flag saying whether a withdrawal is needed.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data
{
	public class ZReportMessageData : AbstractMessageData
	{
		public bool NeedWithdrawal { get; set; }
    }
}
