namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes
{
    // Khozoborot
    public class TaxGroupTurnoverWithoutTaxRegisterSchemeItem : AbstractTaxGroupRegisterSchemeItem
    {
    }
}
