/*
 * Carries the data for one money placement: its placement type, the amount, and an optional
 * operation time. Like the other message data classes, it adds only settable properties and no
 * logic.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data
{
	public class MoneyPlacementMessageData : AbstractMessageData
	{
		public MoneyPlacementType Type { get; set; }

		public decimal Amount { get; set; }

		/// <summary>
		/// Nullable, so a placement can be recorded with no operation time.
		/// </summary>
		public DateTimeOffset? OperationDateTime { get; set; }
    }
}
