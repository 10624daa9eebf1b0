namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers
{
    /// <summary>
    /// Схема модификатора запроса, который содержит информацию
    /// о том связан ли он с модификаторами.
    /// </summary>
    public sealed class RequestModifierRegisterSchemeItem : AbstractModifierRegisterSchemeItem
    {
    }
}
