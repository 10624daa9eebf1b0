/*
 * Fills in the opening totals of an offline shift report from session counters. The
 * start-of-session counter is preferred, and the end-of-session counter is the fallback. This is
 * the only step it overrides; all other figures come from the shared base factory. The constructor
 * only hands its four collaborators to that base.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
  public sealed class KOFDOfflineReportResultFactory : AbstractOFDOfflineReportResultFactory
  {
    #region Constructs
    public KOFDOfflineReportResultFactory(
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
    /// Builds a new view on every call and writes one amount per operation type, so the result
    /// always covers every value in OperationType.Values.
    /// </summary>
    protected override AccumulationsView START_ACCUMULATIONS()
    {
      AccumulationsView accumulations = new AccumulationsView();
      foreach (OperationType operationType in OperationType.Values)
      {
        decimal amount = VALUE_OF<decimal, DecimalCounter>(START_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType));
        // A start counter value of -1 triggers the fallback. For example, if start reads -1 and
        // end reads 320.50, then 320.50 is written. A start of 0 is kept as a real amount. The end
        // value is not checked again.
        amount = (amount != -1) ? amount : VALUE_OF<decimal, DecimalCounter>(END_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType));
        AccumulationsViewHelper.SetAmount(accumulations, operationType, amount);
      }
      return accumulations;
    }
  }
}
