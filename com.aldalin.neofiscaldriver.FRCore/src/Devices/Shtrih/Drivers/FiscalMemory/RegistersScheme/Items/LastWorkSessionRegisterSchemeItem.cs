using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    // Регистр последний за рабочий день смены
    public class LastWorkSessionRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
    }
}
