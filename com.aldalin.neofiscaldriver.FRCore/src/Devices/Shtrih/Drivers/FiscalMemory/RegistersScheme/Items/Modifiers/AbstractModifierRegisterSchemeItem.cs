/*
 * Base for modifier register entries, which carry an operation type and a modifier type. Its
 * sealed subclasses add no members, so scheme queries tell them apart only by class.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers
{
    /// <summary>
    /// Схема модификатора
    /// </summary>
    public abstract class AbstractModifierRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public ModifierType ModifierType { get; set; }
    }
}
