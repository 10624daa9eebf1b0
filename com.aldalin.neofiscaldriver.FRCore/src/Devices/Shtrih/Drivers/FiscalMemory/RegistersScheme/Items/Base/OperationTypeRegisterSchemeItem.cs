/*
 * Base for register scheme entries tied to one operation type, on top of number, place and link.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base
{
    public abstract class OperationTypeRegisterSchemeItem : AbstractRegisterSchemeItem
    {
        public OperationType OperationType { get; set; }
    }
}
