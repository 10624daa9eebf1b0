/*
 * Builds the opening accumulations of an offline shift report from stored session counters and
 * overrides only that one step of the shared base factory. Every other report figure, including
 * the modifier sums and receipt counts, stays with the base class. The constructor only forwards
 * its four collaborators to the base.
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
  public sealed class WOFDOfflineReportResultFactory : AbstractOFDOfflineReportResultFactory
  {
    #region Constructs
    public WOFDOfflineReportResultFactory(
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
    /// Returns a new view on each call. It sets exactly one amount for every value in
    /// OperationType.Values, so no operation type is left unset.
    /// </summary>
    protected override AccumulationsView START_ACCUMULATIONS()
    {
      AccumulationsView accumulations = new AccumulationsView();
      foreach (OperationType operationType in OperationType.Values)
      {
        decimal amount = VALUE_OF<decimal, DecimalCounter>(START_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType));
        // When the start-of-session counter reads -1, the end-of-session counter for the same
        // operation type is used instead. For example, start -1 and end 1500.00 stores 1500.00.
        // Any other start value, zero included, is kept. The end value is stored unchecked, so it
        // may itself be -1.
        amount = (amount != -1) ? amount : VALUE_OF<decimal, DecimalCounter>(END_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType));
        AccumulationsViewHelper.SetAmount(accumulations, operationType, amount);
      }
      return accumulations;
    }
  }
}
