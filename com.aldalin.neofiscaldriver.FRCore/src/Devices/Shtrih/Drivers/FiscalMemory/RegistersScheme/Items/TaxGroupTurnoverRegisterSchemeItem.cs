/*
 * Register scheme entry that adds a TaxGroupKind to the fields inherited from
 * OperationTypeRegisterSchemeItem, as a plain settable property.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    public class TaxGroupTurnoverRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public TaxGroupKind TaxGroup { get; set; }
    }
}
