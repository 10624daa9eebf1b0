/*
 * Gives a read-only view of the current work session: whether it is open, closed or expired, its
 * number, and its opening and closing times. It stores no state of its own. Each property reads
 * fiscalizationManager.WorkSessionManager afresh every time it is accessed, so two reads in a row
 * can give different results if the session changes between them.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
	public class WorkSessionDriverPart : AbstractDriverPart
	{
		/// <summary>
		/// Set once in the constructor; every property goes through it.
		/// </summary>
		private readonly com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.FiscalizationManager fiscalizationManager;

		public bool IsOpen { get { return fiscalizationManager.WorkSessionManager.IsOpen; } }

		public bool IsClosed { get { return fiscalizationManager.WorkSessionManager.IsClosed; } }

		public bool IsExpired { get { return fiscalizationManager.WorkSessionManager.IsExpired; } }

		/// <summary>
		/// The explicit cast to ushort narrows the session number to the range 0 to 65535.
		/// </summary>
		public ushort Number { get { return (ushort) fiscalizationManager.WorkSessionManager.Number; } }

		public DateTimeOffset? OpeningDateTime { get { return fiscalizationManager.WorkSessionManager.OpeningDateTime; } }

		public DateTimeOffset? ClosureDateTime { get { return fiscalizationManager.WorkSessionManager.ClosureDateTime; } }

		/// <summary>
		/// Stores the manager without checking it, so a null argument only fails later, when a
		/// property is first read.
		/// </summary>
		public WorkSessionDriverPart(com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.FiscalizationManager fiscalizationManager)
		{
			this.fiscalizationManager = fiscalizationManager;
		}
	}
}
