/*
 * Describes one entry of a fiscal memory register scheme that adds a ModifierType to what
 * OperationTypeRegisterSchemeItem holds. It is a plain data holder whose property callers set
 * after construction.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Модификатор записи в фискальной памяти
    /// </summary>
    public class ModifierRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        #region Public properties

        /// <summary>
        /// Тип добавленного модификатора
        /// </summary>
        public ModifierType ModifierType { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The parameterless constructor leaves ModifierType at its enum default until a caller
        /// assigns it.
        /// </summary>
        public ModifierRegisterSchemeItem() { }

        #endregion
    }
}
