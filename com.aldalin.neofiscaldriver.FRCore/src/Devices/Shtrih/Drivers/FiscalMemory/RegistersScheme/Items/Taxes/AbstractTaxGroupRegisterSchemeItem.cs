using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes
{
    // Суммы прямых/обратных чеков/чеков коррекции по группам до налогообложения.
    // Суммы за смену, то есть обнуляются только по Z-отчету.
    public abstract class AbstractTaxGroupRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public TaxGroupKind TaxGroup { get; set; }
    }
}
