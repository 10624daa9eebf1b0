/*
 * Common base for settings-table rows that adds no members of its own; its constructor passes the
 * table storage and row number straight to AbstractTableRow.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings.Base
{
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

    public abstract class AbstractSetting : AbstractTableRow
    {
        protected AbstractSetting(ITableStorage table, byte number)
            : base(table, number)
        {
        }
    }
}
