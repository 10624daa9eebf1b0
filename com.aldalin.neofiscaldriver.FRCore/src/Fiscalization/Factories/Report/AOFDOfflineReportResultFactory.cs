/*
 * Builds offline OFD report results from device register reads. It passes its dependencies to the
 * base class and supplies two counts: modifier items by modifier and operation type, and tickets
 * by operation type. Both counts come from operational registers scoped to the current session.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
    public sealed class AOFDOfflineReportResultFactory : AbstractOFDOfflineReportResultFactory
    {
        public AOFDOfflineReportResultFactory(DeviceContext deviceContext, CountersManager countersManager, WorkSessionManager workSessionManager, RegistersDriverPart registersDriverPart) : base(deviceContext, countersManager, workSessionManager, registersDriverPart) { }

        /// <summary>
        /// Chooses the register by modifier type and operation type, limits it to the session, and
        /// returns its value as a long.
        /// </summary>
        protected override long MODIFICATORS_ITEMS_COUNT(ModifierType modifierType, OperationType operationType)
        {
            return VALUE_OF(OPERATIONAL(REQUEST_HAS_MODIFIERS_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
        }
        /// <summary>
        /// Counts tickets of the given operation type, read the same way from the session's
        /// operational register.
        /// </summary>
        protected override long TOTAL_RESULTS_ITEMS_COUNT(OperationType operationType)
        {
            return VALUE_OF(OPERATIONAL(TICKET_COUNT_REGISTER(PLACED_IN_SESSION, operationType)));
        }
    }
}
