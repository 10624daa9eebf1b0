using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Номер (в том числе последнего) за смену чека
    /// определенной операции.
    /// </summary>
    public class TicketNumberRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public WordType WordType { get; set; }
    }
}
