using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    // Запрашиваемая сдача
    public class RequestChangeRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
    }
}
