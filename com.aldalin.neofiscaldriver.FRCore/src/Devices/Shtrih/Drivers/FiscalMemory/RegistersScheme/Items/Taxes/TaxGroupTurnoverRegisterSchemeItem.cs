namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes
{
    // Итоги
    public class TaxGroupTurnoverRegisterSchemeItem : AbstractTaxGroupRegisterSchemeItem
    {
    }
}
