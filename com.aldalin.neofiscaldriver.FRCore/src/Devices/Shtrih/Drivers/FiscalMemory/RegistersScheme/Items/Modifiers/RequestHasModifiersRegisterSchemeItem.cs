using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers
{
    /// <summary>
    /// Схема модификатора запроса, который содержит информацию
    /// о том связан ли он с модификаторами.
    /// </summary>
    public sealed class RequestHasModifiersRegisterSchemeItem : AbstractModifierRegisterSchemeItem
    {
    }
}
