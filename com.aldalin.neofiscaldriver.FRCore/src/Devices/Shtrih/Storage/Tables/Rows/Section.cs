/*
 * Holds the programmed name of one section as a single 40-character field exposed through Name.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class Section : AbstractTableRow
    {
        public string Name
        {
            set { GetStringField(1).Value = value; }
            get { return GetStringField(1).Value; }
        }

        public Section(ITableStorage table, byte number)
            : base(table, number)
        {
            // The default name is the row number as text, so section 5 starts out named "5".
            AddStringField(1, "Запрограммированные названия секций", 40, number.ToString());
        }
    }
}
