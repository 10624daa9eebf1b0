namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes
{
    // Суммы в денежных регистрах прямых/обратных чеков/чеков коррекции по ср-вам оплаты.
    public class TaxGroupRegisterSchemeItem : AbstractTaxGroupRegisterSchemeItem
    {
    }
}
