/*
 * Base for device tables. Rows are held in a dictionary keyed by row number, looked up by number
 * and enumerated in ascending row number. Subclasses register rows through AddRow and supply the
 * table Number, and the Name comes from the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base
{
    /// <summary>
    /// Таблица ФР: строки по номеру (с 1), поля строк по номеру (с 1)
    /// </summary>
    public abstract class AbstractTable<TRow> : ITableStorage, IEnumerable<TRow>
        where TRow : AbstractTableRow
    {
        /// <summary>
        /// Строки таблицы по номеру
        /// </summary>
        protected Dictionary<ushort, TRow> Rows { get; private set; }

        public string Name { get; private set; }

        public abstract byte Number { get; }

        public ushort RowCount
        {
            get { return (ushort)Rows.Count; }
        }

        public byte FieldCount
        {
            // This is the width of the widest row, counting only the numbered fields the row
            // enumerator yields, and 0 for an empty table; rows with 3 and 5 fields give 5.
            get { return (byte)Rows.Values.Select(x => x.Count()).DefaultIfEmpty(0).Max(); }
        }

        public TRow this[ushort number]
        {
            // A missing row gives null here, while GetField below throws for a missing row.
            get { return Rows.ContainsKey(number) ? Rows[number] : null; }
        }

        protected AbstractTable(string name)
        {
            Name = name;
            Rows = new Dictionary<ushort, TRow>();
        }

        protected void AddRow(TRow row)
        {
            // Dictionary.Add throws ArgumentException if a row with the same number is already
            // present.
            Rows.Add(row.Number, row);
        }

        public AbstractTableField GetField(ushort row, byte field)
        {
            return Rows[row][field];
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            // Ordering here means rows may be added in any order.
            return Rows.Values.OrderBy(x => x.Number).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
