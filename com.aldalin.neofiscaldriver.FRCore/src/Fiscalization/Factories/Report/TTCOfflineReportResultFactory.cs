/*
 * Takes two kinds of counts for an offline shift report from the device's operational registers,
 * both scoped to the current session. One is how many items carry a given modifier; the other is
 * how many receipts each operation type produced. Opening totals and modifier sums remain with the
 * base factory.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
  public sealed class TTCOfflineReportResultFactory : AbstractOFDOfflineReportResultFactory
  {
    #region Constructs
    public TTCOfflineReportResultFactory(
      DeviceContext deviceContext,
      CountersManager countersManager,
      WorkSessionManager workSessionManager,
      RegistersDriverPart registersDriverPart
    )
      : base(
        deviceContext,
        countersManager,
        workSessionManager,
        registersDriverPart
      ) { }
    #endregion // Constructs 

    /// <summary>
    /// Reads the register for this modifier and operation pair within the session. It returns the
    /// register's operational value as a 64-bit count.
    /// </summary>
    protected override Int64 MODIFICATORS_ITEMS_COUNT(ModifierType modifierType, OperationType operationType)
    {
      return VALUE_OF(OPERATIONAL(REQUEST_HAS_MODIFIERS_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
    }

    /// <summary>
    /// Uses the same session-scoped read, keyed only by operation type, against the ticket count
    /// register.
    /// </summary>
    protected override Int64 TOTAL_RESULTS_ITEMS_COUNT(OperationType operationType)
    {
      return VALUE_OF(OPERATIONAL(TICKET_COUNT_REGISTER(PLACED_IN_SESSION, operationType)));
    }
  }
}
