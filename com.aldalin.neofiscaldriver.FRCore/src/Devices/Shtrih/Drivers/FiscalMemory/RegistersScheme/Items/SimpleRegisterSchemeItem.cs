/*
 * Scheme entry for a standalone register identified only by its RegisterType. UNDEFINED entries of
 * this kind fill unused positions so that later entries land at fixed places.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Единичный регистр.
    /// </summary>
    public class SimpleRegisterSchemeItem : AbstractRegisterSchemeItem
    {
        public RegisterType Type { get; set; }
    }
}
