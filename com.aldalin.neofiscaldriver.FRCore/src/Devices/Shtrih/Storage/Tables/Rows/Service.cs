/*
 * Row of the service table whose constructor registers four one-byte fields, numbered 1 to 4, on
 * the base row. Each field has a display caption, the range 0 to 255, a default and a property
 * name.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class Service :
        AbstractTableRow
    {
        public Service(ITableStorage table, byte number)
            : base(table, number)
        {
            // Each caption joins its words with non-breaking spaces, with an extra ordinary space
            // after the first word.
            AddByteField(
                1, "Расстояние\u00A0 от\u00A0головки\u00A0до\u00A0ножа",
                1, 0u, 255u, 80, "DistanceToKnife");

            AddByteField(
                2, "Расстояние\u00A0 от\u00A0ножа\u00A0до\u00A0гребёнки",
                1, 0u, 255u, 165, "DistanceToComb");

            AddByteField(
                3, "Нижний\u00A0 порог\u00A0напряжения",
                1, 0u, 255u, 192, "LowerVoltageThreshold");

            AddByteField(
                4, "Верхний\u00A0 порог\u00A0напряжения",
                1, 0u, 255u, 240, "UpperVoltageThreshold");
        }
    }
}
