/*
 * Scheme entry for a register that holds a money placement number, keyed by placement type and by
 * which word of the number it holds.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Номер самой последней операции
    /// внесения и выплат ДС
    /// </summary>
    public class MoneyPlacementNumberRegisterSchemeItem : AbstractRegisterSchemeItem
    {
        public MoneyPlacementType OperationType { get; set; }
        /// <summary>
        /// The scheme appends Low entries in its first block and High entries after position 250.
        /// </summary>
        public WordType WordType { get; set; }
    }
}
