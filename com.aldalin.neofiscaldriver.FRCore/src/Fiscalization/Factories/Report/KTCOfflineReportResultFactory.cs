/*
 * Supplies the discount and surcharge sums of an offline shift report. It reads them from the
 * device's session modifier register rather than from stored counters. All other figures are left
 * to the shared base factory.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
  public sealed class KTCOfflineReportResultFactory : AbstractOFDOfflineReportResultFactory
  {
    #region Constructs
    public KTCOfflineReportResultFactory(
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
    /// For one modifier type and operation type pair, this requests the register scoped by
    /// PLACED_IN_SESSION and interprets the reply as money. It returns the result as a decimal. The
    /// device is queried again on every call, because nothing is cached here.
    /// </summary>
    protected override decimal OPERATIONS_MODIFIERS_AMOUNT(ModifierType modifierType, OperationType operationType)
    {
      return VALUE_OF(MONEY(REQUEST_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
    }
  }
}
