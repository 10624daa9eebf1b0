/*
 * Describes one row of a bill layout table as five fields, each property reading or writing its
 * field by number through the base row. The constructor registers the fields in order: line
 * number, offset within the line in characters, size in characters, alignment, and a 30-character
 * name.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class BillFormat : AbstractTableRow
    {
        public byte LineNumber
        {
            set { GetByteField(1).Value = value; }
            get { return GetByteField(1).Value; }
        }

        public byte LineOffset
        {
            set { GetByteField(2).Value = value; }
            get { return GetByteField(2).Value; }
        }

        public byte Size
        {
            set { GetByteField(3).Value = value; }
            get { return GetByteField(3).Value; }
        }

        public byte Alignment
        {
            set { GetByteField(4).Value = value; }
            get { return GetByteField(4).Value; }
        }

        public string Name
        {
            set { GetStringField(5).Value = value; }
            get { return GetStringField(5).Value; }
        }

        public BillFormat(ITableStorage table, byte number)
        : base(table, number)
        {
            // Line number is limited to 1..3 and defaults to 1; offset and size share the range
            // 0..39, with size defaulting to 36; alignment is a 0/1 value.
            AddByteField(1, "Номер строки", 1, 1, 3, 1);
            AddByteField(2, "Смещение в строке (в символах)", 1, 0, 39, 0);
            AddByteField(3, "Размер (в символах)", 1, 0, 39, 36);
            AddByteField(4, "Выравнивание", 1, 0, 1, 0);
            AddStringField(5, "Наименование", 30, "");
        }
    }
}
