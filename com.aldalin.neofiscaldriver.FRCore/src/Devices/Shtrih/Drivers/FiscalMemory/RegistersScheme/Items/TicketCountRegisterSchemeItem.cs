using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    // Количество чеков операций за смену.
    public class TicketCountRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
    }
}
