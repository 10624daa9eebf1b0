/*
 * Holds one 40-character text row of a bill table, defaulting to empty and exposed through Value
 * over field 1.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class BillText : AbstractTableRow
    {
        public string Value
        {
            set { GetStringField(1).Value = value; }
            get { return GetStringField(1).Value; }
        }

        public BillText(ITableStorage table, byte number)
            : base(table, number)
        {
            // Rows numbered 3 or below get the advertising text label and higher rows the cliché
            // label; only the label differs.
            AddStringField(1, number <= 3 ? "Запрограммированное значение строк рекламного текста" : "Запрограммированное значение строк клише", 40, string.Empty);
        }
    }
}
