/*
 * Scheme entry for a register counting money placements of one placement type. Unlike the number
 * entries, it carries no word part, so a single register holds the count.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Количество внесений и выплат в смену
    /// </summary>
    public class MoneyPlacementTypeRegisterSchemeItem : AbstractRegisterSchemeItem
    {
        public MoneyPlacementType OperationType { get; set; }
    }
}
