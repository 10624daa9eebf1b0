/*
 * Plain modifier register, whose ticket entries the scheme links to session entries.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers
{
    public sealed class ModifierRegisterSchemeItem : AbstractModifierRegisterSchemeItem
    {
    }
}
