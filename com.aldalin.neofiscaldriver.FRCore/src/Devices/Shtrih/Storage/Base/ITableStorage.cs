using System.Collections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base
{
    /// <summary>
    /// Describes a named, numbered table with row and field counts. A field is read by row and
    /// field index, and the table can be enumerated without a generic type.
    /// </summary>
    public interface ITableStorage : IEnumerable
    {
        string Name { get; }
        byte Number { get; }
        ushort RowCount { get; }
        byte FieldCount { get; }
        AbstractTableField GetField(ushort row, byte field);
    }
}
