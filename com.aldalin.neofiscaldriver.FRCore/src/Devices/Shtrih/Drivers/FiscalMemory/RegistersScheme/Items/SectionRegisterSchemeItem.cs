/*
 * Scheme entry for a register kept per section and operation type. Ticket-level entries are linked
 * to session-level ones.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    public class SectionRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public Section Section { get; set; }
    }
}
