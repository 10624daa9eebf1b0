using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    // Суммы по чекам операций с признаком «Аннулирование» за смену
    // Counter
    public class CancelledRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
    }
}
