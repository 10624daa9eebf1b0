using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    // Запрашиваемая сумма
    public class RequestAmountRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
    }
}
