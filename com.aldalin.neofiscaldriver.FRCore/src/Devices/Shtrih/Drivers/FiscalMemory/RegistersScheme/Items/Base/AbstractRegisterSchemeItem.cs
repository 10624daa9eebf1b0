using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base
{
    /// <summary>
    /// Абстрактная схема регистра
    /// </summary>
    public abstract class AbstractRegisterSchemeItem
    {
        /// <summary>
        /// Номер регистра
        /// </summary>
        public ushort Number { get; set; }

        /// <summary>
        /// Место регситра
        /// </summary>
        public RegisterPlace Place { get; set; }

        /// <summary>
        /// Схема регистра связаной сущности.
        /// </summary>
        public AbstractRegisterSchemeItem LinkedItem { get; set; }
    }
}
